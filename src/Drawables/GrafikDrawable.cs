/*
 * Draws a seven-day grid for the current schedule: a header row with day numbers and weekday
 * abbreviations, then one row per brigade with a coloured cell and short shift name for each day.
 * The start date, schedule and cell size come from CalendarState, brigades from App.BModelRepo,
 * and each cell's shift from a DenGrafik built for that brigade and date. Columns sit at x = 3 ×
 * cell + 3 + day index × (cell + 3) and rows at y = Nomer × (cell + 3) + 3, so the header takes
 * row 0.
 */
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using System;
using System.Linq;
using Scheduler.Models;
using System.Globalization;
using AldeNor.Clases;

namespace AldeNor.Drawables
{
    public class GrafikDrawable : IDrawable
    {
        DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
        DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
        DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;
        /// <summary>
        /// Indexed by (int)DayOfWeek, which counts from Sunday at 0, so the array starts with
        /// Sunday's abbreviation.
        /// </summary>
        string[] DniNedeli = new string[7] { "ВС", "ПН", "ВТ", "СР", "ЧТ", "ПТ", "СБ" };

        private System.DateTime VremiaGrafik;

        /// <summary>
        /// Read once when the drawable is created; later changes to
        /// CalendarState.VisotaStrokGrafikPD do not reach an existing instance.
        /// </summary>
        int VisotaStrokGrafik = CalendarState.VisotaStrokGrafikPD;

        public async void Draw(ICanvas canvas, RectF dirtyRect)
        {
            if (CalendarState.GrafikGrafik != null)
            {
                DenGrafikPredvaritelnii NewDenGrafikPredvaritelnii = new DenGrafikPredvaritelnii(CalendarState.GrafikGrafik);
                if (NewDenGrafikPredvaritelnii.ZaprosNePustoi)
                {
                    var ListBrigad = App.BModelRepo.GetAllB().Where(todoB => todoB.WorkGroupId == NewDenGrafikPredvaritelnii.GrafikIdG).OrderBy(todoB => todoB.Nomer);

                    //фон формы
                    ColorByte TemaColor = new ColorByte(Preferences.Default.Get<string>("Tema", "RoyalBlue"));
                    canvas.FillColor = Color.FromRgba(TemaColor.RedChannel, TemaColor.GreenChannel, TemaColor.BlueChannel, (byte)255);
                    // Height covers ShablonKBrigad rows plus the header row, each a cell plus a
                    // 3-pixel gap. With 4 brigades and cells of 30, it is 168.
                    canvas.FillRoundedRectangle(0, 0, 400, (NewDenGrafikPredvaritelnii.ShablonKBrigad + 1) * (VisotaStrokGrafik + 3) + 3, 10);



                    //шапка графика
                    VremiaGrafik = CalendarState.VremiaGrafik;

                    // Index 0 is the name column, and indexes 1 to 7 are the days starting at
                    // VremiaGrafik. With cells of 30, the first day column starts at x 93 and the
                    // second at 126.
                    for (int i = 0; i <= 7; i++)
                    {
                        if (i == 0)
                        {
                            canvas.FontColor = Colors.White;
                            canvas.FontSize = 12;
                            canvas.DrawString("Дата", 0, 3, VisotaStrokGrafik * 3, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center);
                        }
                        else
                        {
                            canvas.FontColor = Colors.White;
                            canvas.FontSize = 12;
                            // The day number is nudged up and left inside the cell, and the
                            // weekday abbreviation down and right, so both fit in one cell.
                            canvas.DrawString(VremiaGrafik.AddDays(i - 1).Day.ToString(), VisotaStrokGrafik * 3 + 3 + (i - 1) * (VisotaStrokGrafik + 3) - 5, -4, VisotaStrokGrafik, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center);

                            // Saturdays and Sundays get red weekday abbreviations; the day number
                            // above stays white.
                            if (VremiaGrafik.AddDays(i - 1).DayOfWeek == DayOfWeek.Saturday || VremiaGrafik.AddDays(i - 1).DayOfWeek == DayOfWeek.Sunday)
                            {
                                canvas.FontColor = Colors.Red;
                            }
                            else
                            {
                                canvas.FontColor = Colors.White;
                            }
                            canvas.FontSize = 12;
                            canvas.DrawString(DniNedeli[(int)VremiaGrafik.AddDays(i - 1).DayOfWeek].ToString(), VisotaStrokGrafik * 3 + 3 + (i - 1) * (VisotaStrokGrafik + 3) + 7, 10, VisotaStrokGrafik, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center);

                            //отображение текущей даты
                            if (VremiaGrafik.AddDays(i - 1).Date == DateTime.Now.Date)
                            {
                                // Today's column gets a lime outline around its header cell.
                                canvas.StrokeColor = Colors.Lime;
                                canvas.StrokeSize = 3;
                                canvas.DrawRoundedRectangle(VisotaStrokGrafik * 3 + 3 + (i - 1) * (VisotaStrokGrafik + 3), 3, VisotaStrokGrafik, VisotaStrokGrafik, 6);
                            }
                        }
                    }



                    //отображение графика
                    foreach (var item in ListBrigad)
                    {
                        // Each brigade row restarts from the first day of the week.
                        DateTime DataGrafik = VremiaGrafik;

                        for (int i = 0; i <= 7; i++)
                        {
                            if (i == 0)
                            {
                                canvas.FontColor = Colors.White;
                                canvas.FontSize = 14;
                                canvas.DrawString(item.Nazvanie, 0, item.Nomer * (VisotaStrokGrafik + 3) + 3, VisotaStrokGrafik * 3, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center);
                            }
                            else
                            {
                                // A cell's text is drawn whenever the query has data, but its
                                // coloured fill only when Smena is true.
                                DenGrafik NewDenGrafikait = new DenGrafik(DataGrafik, CalendarState.GrafikGrafik, item);
                                if (NewDenGrafikait.ZaprosNePustoi)
                                {
                                    if (NewDenGrafikait.Smena)
                                    {
                                        ColorByte Tsvet = new ColorByte(NewDenGrafikait.SmenaTsvet);
                                        canvas.FillColor = Color.FromRgba(Tsvet.RedChannel, Tsvet.GreenChannel, Tsvet.BlueChannel, (byte)255);
                                        canvas.FillRoundedRectangle(VisotaStrokGrafik * 3 + 3 + (i - 1) * (VisotaStrokGrafik + 3), item.Nomer * (VisotaStrokGrafik + 3) + 3, VisotaStrokGrafik, VisotaStrokGrafik, 6);
                                    }

                                    canvas.FontColor = Colors.White;
                                    canvas.FontSize = 12;
                                    canvas.DrawString(NewDenGrafikait.SmenaNazvanieKrat, VisotaStrokGrafik * 3 + 3 + (i - 1) * (VisotaStrokGrafik + 3), item.Nomer * (VisotaStrokGrafik + 3) + 3, VisotaStrokGrafik, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center);
                                }
                            }

                            // Index 0 is the name column, so the date advances only after a day
                            // cell, and the first day cell uses VremiaGrafik itself.
                            if (i != 0)
                            {
                                DataGrafik = DataGrafik.AddDays(1);
                            }
                        }
                    }
                }
            }
        }
    }
}
