/*
 * Paints a shift-rotation template as a grid on a MAUI canvas: a header row of day or week
 * numbers, then one row per brigade whose cells show the shift for each step of the cycle. All
 * input comes from static PlanData. ShablonGrafik gives the cycle length, brigade count, kind and
 * the flat code sequence. SmMassivGrafik gives the colour and short name for each shift code, and
 * BMassivGrafik gives the brigade names. Draw unpacks the codes into a day-by-brigade table and
 * paints the cells left to right and top to bottom. It then outlines the column chosen by
 * PlanData.Smeschenie and the row chosen by PlanData.BrigadaShablon.
 */
using System;
using Color = Microsoft.Maui.Graphics.Color;
using Colors = Microsoft.Maui.Graphics.Colors;
using Microsoft.Maui.Graphics;
using System.ComponentModel.Design;
using Rect = Microsoft.Maui.Graphics.Rect;
using Size = Microsoft.Maui.Graphics.Size;
using Font = Microsoft.Maui.Graphics.Font;
using System.Drawing;


namespace AldeNor.Drawables
{
    public class ShablonGrafikDrawable : IDrawable
    {

        private System.Globalization.DateTimeFormatInfo myDTFI = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name).DateTimeFormat;
        private System.Globalization.DateTimeFormatInfo my_en_US = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
        private string[] DniNedeli = { "ПН", "ВТ", "СР", "ЧТ", "ПТ", "СБ", "ВС" };
        /// <summary>
        /// Row height is read once when the drawable is created, so a later change to
        /// PlanData.VisotaStrokGrafikPD only reaches drawables created afterwards; every vertical
        /// position and the label-column width (three row heights) derive from it.
        /// </summary>
        private int VisotaStrokGrafik = PlanData.VisotaStrokGrafikPD;
        DateTime VremiaGrafik;
        /// <summary>
        /// Cycle table indexed [day, brigade], rebuilt on every Draw; 0 means no shift, and a value
        /// v refers to row v-1 of PlanData.SmMassivGrafik.
        /// </summary>
        private int[,] TriGada;
        private int NomDay;
        public async void Draw(ICanvas canvas, RectF dirtyRect)
        {

            // Nothing is painted until a template is loaded.
            if (PlanData.ShablonGrafik == null) { return; }

            TriGada = new int[PlanData.ShablonGrafik.DayCount, PlanData.ShablonGrafik.KBrigad];
            int KDnei1 = 0;
            for (int i = 0; i < PlanData.ShablonGrafik.DayCount; i++)
            {
                for (int n = 0; n < PlanData.ShablonGrafik.KBrigad; n++)
                {
                    // Massiv is read day-major: all brigades of day 0, then all of day 1. With
                    // KBrigad 2, TriGada[1, 0] takes element 2 and TriGada[1, 1] takes element 3.
                    // Each element is turned into a string and parsed, so Massiv needs at least
                    // DayCount*KBrigad numeric elements.
                    TriGada[i, n] = Convert.ToInt16(PlanData.ShablonGrafik.Massiv[KDnei1].ToString());
                    KDnei1 = KDnei1 + 1;
                }
            }


            // The background uses the theme colour saved under preference key "Tema", or RoyalBlue
            // when none is saved.
            Clases.ColorByte CB1 = new Clases.ColorByte(Preferences.Get("Tema", "RoyalBlue"));
            canvas.FillColor = Color.FromRgba(CB1.RedChannel, CB1.GreenChannel, CB1.BlueChannel, (byte)255); //цвет заливки

            // Background height covers the header plus one row per brigade, each row followed by a
            // 3 px gap; with KBrigad 4 and a row height of 20 it is 5*23+3 = 118.
            canvas.FillRoundedRectangle(0, 0, 400, (PlanData.ShablonGrafik.KBrigad + 1) * (VisotaStrokGrafik + 3) + 3, 10);
            // Column width splits the 400 px left of the label column among DayCount columns, each
            // followed by a 3 px gap, using integer division. For row height 20 and DayCount 4:
            // (400-60+3)/4-3 = 82, so column n starts at 63+(n-1)*85 and the fourth column ends at
            // 400.
            int ShirinaShaga = ((400 - (VisotaStrokGrafik * 3)) + 3) / PlanData.ShablonGrafik.DayCount - 3;
            // s is the zero-based column index; sOld counts every cell drawn so far across all
            // brigade rows and is not reset per row.
            int s = 0; int sOld = 1;
            // Starting date for the date-based cycle positions of kinds 1 and 3; it is advanced
            // after each cell.
            DateTime nowTime = DateTime.Now; // пробуем твсатить отображение как в реальном времени сопоставить правильность расстановки  
            for (double n = 0; n <= PlanData.ShablonGrafik.DayCount; n++)
            {
                // Column 0 is the label column; its header names the cycle unit: days for kinds 1
                // and 2, weeks for kind 3, and nothing for any other kind.
                if (n == 0)
                {
                    canvas.FontColor = Colors.White;
                    canvas.FontSize = 12;
                    if (PlanData.ShablonGrafik.ShiftKindId == 1 || PlanData.ShablonGrafik.ShiftKindId == 2) { canvas.DrawString("Сутки", 0, 3, VisotaStrokGrafik * 3, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center); }
                    if (PlanData.ShablonGrafik.ShiftKindId == 3) { canvas.DrawString("Недели", 0, 3, VisotaStrokGrafik * 3, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center); }
                }
                else
                {

                    canvas.FontColor = Colors.White;
                    canvas.FontSize = 12;
                    // Each header shows its one-based column number at the same x as the cells
                    // below it.
                    canvas.DrawString(n.ToString(), VisotaStrokGrafik * 3 + 3 + ((int)(n - 1) * (ShirinaShaga + 3)), 3, ShirinaShaga, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center);

                }
            }

            for (int m = 1; m <= PlanData.ShablonGrafik.KBrigad; m++)
            {
                for (int n = 0; n <= PlanData.ShablonGrafik.DayCount; n++)
                {
                    // обрабатываем массив и отображаем время
                    s = n - 1;
                    if (n == 0)
                    {
                        canvas.FontColor = Colors.White;
                        canvas.FontSize = 14;
                        // The row label is the brigade's name when BMassivGrafik has an entry for
                        // it, otherwise its one-based number; BMassivGrafik must have at least
                        // KBrigad entries.
                        if (PlanData.BMassivGrafik[m - 1] != null) { canvas.DrawString(PlanData.BMassivGrafik[m - 1].Nazvanie, 0, m * (VisotaStrokGrafik + 3) + 3, VisotaStrokGrafik * 3, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center); }
                        else { canvas.DrawString(m.ToString(), 0, m * (VisotaStrokGrafik + 3) + 3, VisotaStrokGrafik * 3, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center); }
                        ;
                    }
                    else
                    {
                        // k picks the cycle day shown in column n; kinds other than 1, 2 and 3 use
                        // the column position directly.
                        int k = s;
                        if (PlanData.ShablonGrafik.ShiftKindId == 1)
                        {

                            // Kind 1 maps the cell's date to a cycle day: whole days counted by
                            // DateTime ticks, modulo DayCount. If that count were 10 with DayCount
                            // 4, a row would show cycle days 2, 3, 0, 1. Because nowTime moves one
                            // day per cell and a row has DayCount cells, every brigade row starts
                            // on the same cycle day.
                            k = (int)((nowTime.Ticks / TimeSpan.TicksPerDay) % PlanData.ShablonGrafik.DayCount);
                        }
                        if (PlanData.ShablonGrafik.ShiftKindId == 2)
                        {
                            // Kind 2 uses the running cell count from 0. At the start of row m,
                            // sOld is (m-1)*DayCount+1, so k equals the column position.
                            k = (sOld - 1) % PlanData.ShablonGrafik.DayCount;  // главное - ВАЛЯЕМ ОТ НАЧАЛА 1 число =0, а не + 1
                        }
                        if (PlanData.ShablonGrafik.ShiftKindId == 3)
                        {

                            // Kind 3 counts whole weeks instead of days, and nowTime advances 7
                            // days per cell, so each column is one week of the cycle.
                            k = (int)(nowTime.Ticks / TimeSpan.TicksPerDay / 7) % PlanData.ShablonGrafik.DayCount;  // отматываем дни и * на неделю т.е. порядковый день отстает от 
                                                                                                              // порядкового дня недели в 7 раз т. к. дни в неделе  7
                        }




                        // Code 0 leaves the cell empty, so the background shows through.
                        if (TriGada[k, m - 1] != 0)
                        {
                            // When a shift is defined for this code, it supplies the cell's colour
                            // and short name.
                            if (PlanData.SmMassivGrafik[(TriGada[k, m - 1] - 1), 0] != null)
                            {

                                Clases.ColorByte CB = new Clases.ColorByte(PlanData.SmMassivGrafik[(TriGada[k, m - 1] - 1), 0].Tsvet);
                                canvas.FillColor = Color.FromRgba(CB.RedChannel, CB.GreenChannel, CB.BlueChannel, (byte)255); //цвет заливки
                                canvas.FillRoundedRectangle(VisotaStrokGrafik * 3 + 3 + (n - 1) * (ShirinaShaga + 3), m * (VisotaStrokGrafik + 3) + 3, ShirinaShaga, VisotaStrokGrafik, 3);
                                canvas.FontColor = Colors.White;
                                canvas.FontSize = 12;
                                canvas.DrawString(PlanData.SmMassivGrafik[(TriGada[k, m - 1] - 1), 0].NazvanieKrat, VisotaStrokGrafik * 3 + 3 + (n - 1) * (ShirinaShaga + 3), m * (VisotaStrokGrafik + 3) + 3, ShirinaShaga, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center);
                            }
                            else
                            {
                                // Without a shift definition, codes 1 to 4 get fixed colours and
                                // show the code itself; higher codes draw nothing.
                                if (TriGada[k, m - 1] == 1)
                                {
                                    Clases.ColorByte CB = new Clases.ColorByte("blue");
                                    canvas.FillColor = Color.FromRgba(CB.RedChannel, CB.GreenChannel, CB.BlueChannel, (byte)255); //цвет заливки
                                    canvas.FillRoundedRectangle(VisotaStrokGrafik * 3 + 3 + (n - 1) * (ShirinaShaga + 3), m * (VisotaStrokGrafik + 3) + 3, ShirinaShaga, VisotaStrokGrafik, 3);
                                    canvas.FontColor = Colors.White;
                                    canvas.FontSize = 12;
                                    canvas.DrawString("1", VisotaStrokGrafik * 3 + 3 + (n - 1) * (ShirinaShaga + 3), m * (VisotaStrokGrafik + 3) + 3, ShirinaShaga, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center);
                                }
                                if (TriGada[k, m - 1] == 2)
                                {
                                    Clases.ColorByte CB = new Clases.ColorByte("green");
                                    canvas.FillColor = Color.FromRgba(CB.RedChannel, CB.GreenChannel, CB.BlueChannel, (byte)255); //цвет заливки
                                    canvas.FillRoundedRectangle(VisotaStrokGrafik * 3 + 3 + (n - 1) * (ShirinaShaga + 3), m * (VisotaStrokGrafik + 3) + 3, ShirinaShaga, VisotaStrokGrafik, 3);
                                    canvas.FontColor = Colors.White;
                                    canvas.FontSize = 12;
                                    canvas.DrawString("2", VisotaStrokGrafik * 3 + 3 + (n - 1) * (ShirinaShaga + 3), m * (VisotaStrokGrafik + 3) + 3, ShirinaShaga, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center);
                                }
                                if (TriGada[k, m - 1] == 3)
                                {
                                    Clases.ColorByte CB = new Clases.ColorByte("orange");
                                    canvas.FillColor = Color.FromRgba(CB.RedChannel, CB.GreenChannel, CB.BlueChannel, (byte)255); //цвет заливки
                                    canvas.FillRoundedRectangle(VisotaStrokGrafik * 3 + 3 + (n - 1) * (ShirinaShaga + 3), m * (VisotaStrokGrafik + 3) + 3, ShirinaShaga, VisotaStrokGrafik, 3);
                                    canvas.FontColor = Colors.White;
                                    canvas.FontSize = 12;
                                    canvas.DrawString("3", VisotaStrokGrafik * 3 + 3 + (n - 1) * (ShirinaShaga + 3), m * (VisotaStrokGrafik + 3) + 3, ShirinaShaga, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center);
                                }
                                if (TriGada[k, m - 1] == 4)
                                {
                                    Clases.ColorByte CB = new Clases.ColorByte("red");
                                    canvas.FillColor = Color.FromRgba(CB.RedChannel, CB.GreenChannel, CB.BlueChannel, (byte)255); //цвет заливки
                                    canvas.FillRoundedRectangle(VisotaStrokGrafik * 3 + 3 + (n - 1) * (ShirinaShaga + 3), m * (VisotaStrokGrafik + 3) + 3, ShirinaShaga, VisotaStrokGrafik, 3);
                                    canvas.FontColor = Colors.White;
                                    canvas.FontSize = 12;
                                    canvas.DrawString("4", VisotaStrokGrafik * 3 + 3 + (n - 1) * (ShirinaShaga + 3), m * (VisotaStrokGrafik + 3) + 3, ShirinaShaga, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center);
                                }
                            }
                        }


                        // The date and the cell counter advance after every cell, including empty
                        // ones, so the cycle positions stay in step across all rows.
                        if (PlanData.ShablonGrafik.ShiftKindId == 1 || PlanData.ShablonGrafik.ShiftKindId == 2) { nowTime = nowTime.AddDays(1); }
                        if (PlanData.ShablonGrafik.ShiftKindId == 3) { nowTime = nowTime.AddDays(7); }
                        sOld = sOld + 1;
                    }
                }

            }


            //// Обработка Smeschenie
            if (PlanData.Smeschenie != 0)
            {
                canvas.StrokeColor = Colors.Lime;
                canvas.StrokeSize = 3;
                // A nonzero PlanData.Smeschenie outlines that one-based column over the header and
                // all brigade rows.
                canvas.DrawRoundedRectangle(VisotaStrokGrafik * 3 + 3 + ((int)(PlanData.Smeschenie - 1) * (ShirinaShaga + 3)), 1, ShirinaShaga, (PlanData.ShablonGrafik.KBrigad + 1) * (VisotaStrokGrafik + 3), 3);
            }

            if (PlanData.BrigadaShablon != 0)
            {
                canvas.StrokeColor = Colors.Lime;
                canvas.StrokeSize = 3;
                // A nonzero PlanData.BrigadaShablon outlines that one-based brigade row across the
                // label column and all day columns; its top edge sits 3 px above the row's cells.
                canvas.DrawRoundedRectangle(0, VisotaStrokGrafik + 3 + ((int)(PlanData.BrigadaShablon - 1) * (VisotaStrokGrafik + 3)), VisotaStrokGrafik * 3 + PlanData.ShablonGrafik.DayCount * (ShirinaShaga + 3), VisotaStrokGrafik + 3, 3);
            }
        }
    }
}
