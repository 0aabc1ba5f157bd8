/*
 * Draws a month grid for the month of PlanData.VremiaKalendar on a theme-coloured rounded panel,
 * in six rows of seven Monday-first cells. For each day of that month it builds a ShiftDay from
 * the date and PlanData.SmencchikKalendar. It then paints the shift colour, transfer dots, start
 * and end arrows and a holiday badge, then the day number and a lime outline for today. Cells of
 * the leading and trailing weeks that belong to other months stay blank. Cell sizes come from
 * PlanData, and the weekday header row is drawn last along the top.
 */
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using AldeNor.Clases;
using System.Globalization;

namespace AldeNor.Drawables
{
    /// <summary>
    /// Draw reads its date, worker and user from PlanData, AppGlobals and Preferences on every
    /// call, so each redraw reflects their current values.
    /// </summary>
    public class KalendarDrawable : IDrawable
    {
        DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
        DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
        DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;
        /// <summary>
        /// Header labels in Monday-first order, matching the column order set by smesenieCur;
        /// indexes 5 and 6 are painted red in the header loop.
        /// </summary>
        string[] DniNedeli = { "ПН", "ВТ", "СР", "ЧТ", "ПТ", "СБ", "ВС" };
        /// <summary>
        /// These three sizes are copied from PlanData when the drawable is constructed, so later
        /// changes there do not reach an existing instance.
        /// </summary>
        int VisotaStrok = PlanData.VisotaStrokPD;
        int ShirinaIacheikiKalendar = PlanData.ShirinaIacheikiKalendarPD;
        int VisotaShapki = PlanData.VisotaShapkiPD;
        public void Draw(ICanvas canvas, RectF dirtyRect)
        {
            // The theme colour name comes from the Tema preference and defaults to RoyalBlue; the
            // 400 by 304 panel is filled first so every later shape sits on top of it.
            ColorByte cviet11 = new ColorByte(Preferences.Default.Get("Tema", "RoyalBlue"));
            canvas.FillColor = Color.FromRgba(cviet11.RedChannel, cviet11.GreenChannel, cviet11.BlueChannel, (byte)255);
            canvas.FillRoundedRectangle(0, 0, 400, 304, 10);

            // GradaCurDate decides which month is shown; AddDays(-Day + 1) moves it to the first
            // of that month while keeping its time of day.
            DateTime GradaCurDate = PlanData.VremiaKalendar;
            int smesenieCur = 0;
            // Maps the weekday of the first of the month to a Monday-based column offset; a month
            // whose first falls on a Wednesday gives smesenieCur 2.
            switch (GradaCurDate.AddDays(-GradaCurDate.Day + 1).DayOfWeek.ToString())
            {
                case "Monday":
                    smesenieCur = 0;
                    break;
                case "Tuesday":
                    smesenieCur = 1;
                    break;
                case "Wednesday":
                    smesenieCur = 2;
                    break;
                case "Thursday":
                    smesenieCur = 3;
                    break;
                case "Friday":
                    smesenieCur = 4;
                    break;
                case "Saturday":
                    smesenieCur = 5;
                    break;
                case "Sunday":
                    smesenieCur = 6;
                    break;
            }
            // Six rows give 42 cells, which covers the longest case: a 31-day month starting on a
            // Sunday needs 6 + 31 = 37 cells.
            int tKStrokKalendar = 6;

            // Grad starts at the Monday on or before the first of the month; with a Wednesday
            // first and offset 2 it starts two days earlier, so day 1 lands in column 3.
            DateTime Grad = GradaCurDate.AddDays(-GradaCurDate.Day + 1).AddDays(-smesenieCur);

            for (int str = 1; str <= tKStrokKalendar; str++)
            {
                for (int ind = 1; ind <= 7; ind++)
                {
                    // Only dates of the shown month are painted; Grad still advances for skipped
                    // cells below, which keeps every later date in its right column.
                    if (GradaCurDate.Month == Grad.Month)
                    {
                        if (PlanData.SmencchikKalendar != null)
                        {
                            // Shift details appear when no user is logged in, when the worker's
                            // UserAccountId is 0 or equals the user's Id, or, for another worker,
                            // when AppGlobals.PoList is non-empty and the date lies within
                            // VremiaKalendarPoNachalo to VremiaKalendarPoKonets inclusive; the
                            // null check on Autor comes first, so Autor.Id is never read while it
                            // is null.
                            if (Clases.AppGlobals.Autor == null || PlanData.SmencchikKalendar.UserAccountId == 0 || PlanData.SmencchikKalendar.UserAccountId == Clases.AppGlobals.Autor.Id || (PlanData.SmencchikKalendar.UserAccountId != Clases.AppGlobals.Autor.Id && Clases.AppGlobals.PoList.Count() != 0 && PlanData.VremiaKalendarPoNachalo <= Grad && PlanData.VremiaKalendarPoKonets >= Grad))
                            {
                                ShiftDay smena11 = new ShiftDay(Grad, PlanData.SmencchikKalendar);
                                if (smena11.ZaprosNePustoi)
                                {
                                    // A full 52 by 42 cell fill in the shift colour is drawn only
                                    // for a working shift with PerevodTip 0; a non-zero PerevodTip
                                    // gets a 12-unit dot instead, aqua, lime or red for 1, 2 or 3,
                                    // and no dot for any other value.
                                    if (smena11.Smena && smena11.PerevodTip == 0)
                                    {
                                        ColorByte cviet = new ColorByte(smena11.SmenaTsvet);
                                        canvas.FillColor = Color.FromRgba(cviet.RedChannel, cviet.GreenChannel, cviet.BlueChannel, (byte)255);
                                        canvas.FillRoundedRectangle(((ind - 1) * this.ShirinaIacheikiKalendar) + 5, ((str - 1) * this.VisotaStrok) + VisotaShapki + 2, 52, 42, 6);
                                    }
                                    if (smena11.PerevodTip != 0)
                                    {
                                        if (smena11.PerevodTip == 1)
                                        {
                                            canvas.FillColor = Colors.Aqua;
                                            canvas.FillEllipse(((ind - 1) * this.ShirinaIacheikiKalendar) + 5 + 3, ((str - 1) * this.VisotaStrok) + VisotaShapki + 2 + this.VisotaShapki - 3, 12, 12);
                                        }
                                        if (smena11.PerevodTip == 2)
                                        {
                                            canvas.FillColor = Colors.Lime;
                                            canvas.FillEllipse(((ind - 1) * this.ShirinaIacheikiKalendar) + 5 + 3, ((str - 1) * this.VisotaStrok) + VisotaShapki + 2 + this.VisotaShapki - 3, 12, 12);
                                        }
                                        if (smena11.PerevodTip == 3)
                                        {
                                            canvas.FillColor = Colors.Red;
                                            canvas.FillEllipse(((ind - 1) * this.ShirinaIacheikiKalendar) + 5 + 3, ((str - 1) * this.VisotaStrok) + VisotaShapki + 2 + this.VisotaShapki - 3, 12, 12);
                                        }
                                    }
                                    // The arrow markers use exact DateTime equality, so the time
                                    // of day must match Grad's too; '>' sits near the cell's left
                                    // edge and '<' 28 units to its right.
                                    if (smena11.PerevodNachalo == Grad)
                                    {
                                        canvas.FontColor = Colors.White;//цвет текста
                                        canvas.FontSize = 12;//размер шрифта
                                        canvas.DrawString(">", ((ind - 1) * this.ShirinaIacheikiKalendar) + 5 + 3 + 2, ((str - 1) * this.VisotaStrok) + VisotaShapki + 18, 10, 10, HorizontalAlignment.Center, VerticalAlignment.Center, TextFlow.ClipBounds, 0);
                                    }
                                    if (smena11.PerevodOkonchan == Grad)
                                    {
                                        canvas.FontColor = Colors.White;//цвет текста
                                        canvas.FontSize = 12;//размер шрифта
                                        canvas.DrawString("<", ((ind - 1) * this.ShirinaIacheikiKalendar) + 5 + 3 + 30, ((str - 1) * this.VisotaStrok) + VisotaShapki + 18, 10, 10, HorizontalAlignment.Center, VerticalAlignment.Center, TextFlow.ClipBounds, 0);
                                    }
                                }
                                // Holiday badges are tested outside the ZaprosNePustoi block, so
                                // they are drawn even when that flag is false; the 25 by 18 badge
                                // covers the top-left of the cell, over any shift fill.
                                if (smena11.HolidayType == 1)
                                {
                                    canvas.FillColor = Colors.Red;
                                    canvas.FillRoundedRectangle(((ind - 1) * this.ShirinaIacheikiKalendar) + 5, ((str - 1) * this.VisotaStrok) + VisotaShapki + 2, 25, 18, 3);
                                }
                                if (smena11.HolidayType == 2)
                                {
                                    canvas.FillColor = Colors.Coral;
                                    canvas.FillRoundedRectangle(((ind - 1) * this.ShirinaIacheikiKalendar) + 5, ((str - 1) * this.VisotaStrok) + VisotaShapki + 2, 25, 18, 3);
                                }
                                if (smena11.HolidayType == 3)
                                {
                                    canvas.FillColor = Colors.Maroon;
                                    canvas.FillRoundedRectangle(((ind - 1) * this.ShirinaIacheikiKalendar) + 5, ((str - 1) * this.VisotaStrok) + VisotaShapki + 2, 25, 18, 3);
                                }
                            }
                        }
                        // The day number is drawn after all fills so none of them can hide it.
                        canvas.FontColor = Colors.White;//цвет текста
                        canvas.FontSize = 12;//размер шрифта
                        canvas.DrawString(Grad.Day.ToString(), ((ind - 1) * this.ShirinaIacheikiKalendar) + 5 + 3, ((str - 1) * this.VisotaStrok) + VisotaShapki, 20, 20, HorizontalAlignment.Center, VerticalAlignment.Center, TextFlow.ClipBounds, 0);
                        // Compares dates only, so the lime outline marks today whatever time of
                        // day Grad or the clock carry; it is drawn over the cell's fills.
                        if (DateTime.Now.Date == Grad.Date)
                        {
                            canvas.StrokeColor = Colors.Lime;//обводка
                            canvas.StrokeSize = 3;//толщина обводки
                            canvas.DrawRoundedRectangle(((ind - 1) * this.ShirinaIacheikiKalendar) + 5, ((str - 1) * this.VisotaStrok) + VisotaShapki + 2, 52, 42, 6);
                        }

                    }
                    Grad = Grad.AddDays(1);
                }

            }

            // Each 20-wide label is centred on its column by taking the column start, adding half
            // the cell width and subtracting 10, then shifting it 2 units right.
            for (int ind = 0; ind < 7; ind++)
            {
                if (ind == 5 || ind == 6)
                {
                    canvas.FontColor = Colors.Red;
                }
                else
                {
                    canvas.FontColor = Colors.White;
                }
                canvas.FontSize = 12;//размер шрифта
                canvas.DrawString(DniNedeli[ind], ((ind) * this.ShirinaIacheikiKalendar) + (this.ShirinaIacheikiKalendar / 2) - 10 + 2, 5, 20, 20, HorizontalAlignment.Center, VerticalAlignment.Center, TextFlow.ClipBounds, 0);
            }
        }
    }
}
