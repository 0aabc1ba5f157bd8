/*
 * Draws a seven-day grid comparing shifts for each entry in PlanData.SmencchikiSravnenie, starting
 * at PlanData.VremiaSravnenie. A header row shows the day number and the weekday abbreviation,
 * with weekends in red and today outlined. Each following row shows the name, then one square cell
 * per day holding the shift colour and its short name, or a coloured dot when the day has a
 * nonzero PerevodTip. Cells are 37 px square, placed on a 40 px pitch after a 111 px name column.
 */
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using AldeNor.Clases;
using System;
using System.Globalization;
using System.Linq;

namespace AldeNor.Drawables {
    public class SravnenieDrawable : IDrawable {

        /// <summary>
        /// This is overwritten at the start of each Draw call and then serves as the first day of
        /// the grid.
        /// </summary>
        private DateTime VremiaSravnenie;
        private DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
        private DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
        private DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;

        /// <summary>
        /// Indexed by (int)DayOfWeek, where Sunday is 0, so the array must start with the Sunday
        /// abbreviation.
        /// </summary>
        string[] DniNedeli = new string[] { "ВС", "ПН", "ВТ", "СР", "ЧТ", "ПТ", "СБ" };
        /// <summary>
        /// This is the cell size; adding the 3 px gap gives the 40 px spacing used for both rows
        /// and columns.
        /// </summary>
        int VisotaStrokGrafik = 37;

        public async void Draw(ICanvas canvas, RectF dirtyRect) {
            


            // When the list is empty, nothing is drawn, not even the backdrop.
            if (PlanData.SmencchikiSravnenie.Count != 0) {
                ColorByte colorfonshrifta = new ColorByte(Preferences.Default.Get("Tema", "RoyalBlue"));
                canvas.FillColor = Microsoft.Maui.Graphics.Color.FromRgba(colorfonshrifta.RedChannel, colorfonshrifta.GreenChannel, colorfonshrifta.BlueChannel, (byte)255); //цвет фона подложки
                // The header row counts as an extra row, e.g. 3 entries give 4 * 40 + 3 = 163 px.
                canvas.FillRoundedRectangle(0, 0, 400, (PlanData.SmencchikiSravnenie.Count() + 1) * (VisotaStrokGrafik + 3) + 3, 10); // фон подложки
                VremiaSravnenie = PlanData.VremiaSravnenie;
                var poisk = VremiaSravnenie;
                // The bound 7 yields i = 0..7: column 0 holds labels and columns 1–7 are the seven
                // days.
                double ostatok1 = 7d;
                for (int i = 0; i <= ostatok1; i++) {
                    if (i == 0) {
                        canvas.FontColor = Colors.White;
                        canvas.FontSize = 14;

                        canvas.DrawString("Дата", 0, 3, VisotaStrokGrafik * 3, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center);
                    }
                    else {
                        canvas.FontColor = Colors.White;          // цыфры горизонтальной подписи
                        canvas.FontSize = 14;
                        // Day column i starts at x = 114 + 40 * (i - 1); the number is nudged 5 px
                        // left and 4 px up, e.g. i = 3 → x = 189.
                        canvas.DrawString(VremiaSravnenie.AddDays(i - 1).Day.ToString(), VisotaStrokGrafik * 3 + 3 + (i - 1) * (VisotaStrokGrafik + 3) - 5, -4, VisotaStrokGrafik, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center);

                        // Saturday and Sunday (DayOfWeek 0) make the weekday text red.
                        if (VremiaSravnenie.AddDays(i - 1).DayOfWeek == DayOfWeek.Saturday | (int)VremiaSravnenie.AddDays(i - 1).DayOfWeek == 0) {
                            canvas.FontColor = Colors.Red;
                        }
                        else {
                            canvas.FontColor = Colors.White;
                        }

                        canvas.FontSize = 12;
                        canvas.DrawString(DniNedeli[(int)VremiaSravnenie.AddDays(i - 1).DayOfWeek].ToString(), VisotaStrokGrafik * 3 + 3 + (i - 1) * (VisotaStrokGrafik + 3) + 7, 10, VisotaStrokGrafik, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center);

                        // Today's header cell, if it is within the week, gets a lime outline.
                        if (VremiaSravnenie.AddDays(i - 1).Date == DateTime.Now.Date) {
                            canvas.StrokeColor = Colors.Lime;
                            canvas.StrokeSize = 3;
                            canvas.DrawRoundedRectangle(VisotaStrokGrafik * 3 + 3 + (i - 1) * (VisotaStrokGrafik + 3), 3, VisotaStrokGrafik, VisotaStrokGrafik, 6);

                        }

                    }

                }
                int strokidlyaseniya = 1;
                // Rows start at 1 because row 0 is the header, so row n sits at y = n * 40 + 3,
                // e.g. row 2 → 83.
                foreach (var VARIABLE in PlanData.SmencchikiSravnenie) {
                    // poisk is reset per row so that each row starts again at the first day.
                    poisk = VremiaSravnenie;
                    for (int i = 0; i <= ostatok1; i++) {
                        if (i == 0) {
                            canvas.FontColor = Colors.White;
                            canvas.FontSize = 14;
                            canvas.DrawString(VARIABLE.Nazvanie, 0, strokidlyaseniya * (VisotaStrokGrafik + 3) + 3, VisotaStrokGrafik * 3, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center);
                        }
                        else if (Clases.AppGlobals.Autor == null || VARIABLE.UserAccountId == 0 || VARIABLE.UserAccountId == Clases.AppGlobals.Autor.Id || (VARIABLE.UserAccountId != Clases.AppGlobals.Autor.Id & Clases.AppGlobals.PoList.Count() != 0 & PlanData.VremiaSravneniePoNachalo[strokidlyaseniya - 1] <= poisk & PlanData.VremiaSravneniePoKonets[strokidlyaseniya - 1] >= poisk))
                        {
                            // Cells are filled under the same visibility rule as in the daily
                            // view: no author, no account, the author's own entry, or another
                            // entry within this row's range while PoList is non-empty.
                            ShiftDay den = new ShiftDay(poisk, VARIABLE);
                            if (den.ZaprosNePustoi)
                            {

                                // The coloured square and short name appear only when PerevodTip
                                // is 0; for other types only a dot is drawn.
                                if (den.Smena & den.PerevodTip==0)
                                {
                                    var colorfona = new ColorByte(den.SmenaTsvet);
                                    canvas.FillColor = Microsoft.Maui.Graphics.Color.FromRgba(colorfona.RedChannel, colorfona.GreenChannel, colorfona.BlueChannel, (byte)255);
                                    canvas.FillRoundedRectangle(VisotaStrokGrafik * 3 + 3 + (i - 1) * (VisotaStrokGrafik + 3), strokidlyaseniya * (VisotaStrokGrafik + 3) + 3, VisotaStrokGrafik, VisotaStrokGrafik, 6);

                                    canvas.FontColor = Colors.White;
                                    canvas.FontSize = 12;
                                    canvas.DrawString(den.SmenaNazvanieKrat, VisotaStrokGrafik * 3 + 3 + (i - 1) * (VisotaStrokGrafik + 3), strokidlyaseniya * (VisotaStrokGrafik + 3) + 3, VisotaStrokGrafik, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center);
                                }
                                // Types 1, 2 and 3 draw a 12 px dot, Aqua, Lime or Red, at the
                                // cell's lower left (x + 3, y + 22).
                                if (den.PerevodTip == 1)
                                {
                                    canvas.FillColor = Colors.Aqua;
                                    canvas.FillEllipse(VisotaStrokGrafik * 3 + 3 + (i - 1) * (VisotaStrokGrafik + 3) + 3, strokidlyaseniya * (VisotaStrokGrafik + 3) + 3+VisotaStrokGrafik-15, 12, 12);
                                }
                                if (den.PerevodTip == 2)
                                {
                                    canvas.FillColor = Colors.Lime;
                                    canvas.FillEllipse(VisotaStrokGrafik * 3 + 3 + (i - 1) * (VisotaStrokGrafik + 3) + 3, strokidlyaseniya * (VisotaStrokGrafik + 3) + 3 + VisotaStrokGrafik - 15, 12, 12);
                                }
                                if (den.PerevodTip == 3)
                                {
                                    canvas.FillColor = Colors.Red;
                                    canvas.FillEllipse(VisotaStrokGrafik * 3 + 3 + (i - 1) * (VisotaStrokGrafik + 3) + 3, strokidlyaseniya * (VisotaStrokGrafik + 3) + 3 + VisotaStrokGrafik - 15, 12, 12);
                                }

                            }

                        }
                        // The date advances only for day columns, so column i always shows
                        // VremiaSravnenie + (i - 1) days.
                        if (i != 0) { poisk = poisk.AddDays(1); }

                    }
                    strokidlyaseniya = strokidlyaseniya + 1;

                }
            }
        }



    }
}
