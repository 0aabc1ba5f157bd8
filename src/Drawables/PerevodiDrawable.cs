/*
 * Draws twelve months of assignment bars starting from PlanData.VremiaPerevodNachalo, stacked down
 * a theme-coloured panel. Each month block holds a title, a 1 to 31 day-number strip and one bar
 * row per assignment. For every day of a month the code picks from PlanData.ListP_SMO the most
 * recently created assignment covering that day, so each month lists the assignments that are on
 * top for at least one of its days. Bars are coloured and clipped by whether the assignment begins
 * before the month and ends after it. The row counter h carries across months, so each block
 * starts below the previous one.
 */
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using AldeNor.Clases;
using Scheduler.Models;
using System.Globalization;

namespace AldeNor.Drawables
{
    public class PerevodiDrawable : IDrawable
    {
        DateTime VremiaGrafik;
        DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
        DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
        DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;
        string[] DniNedeli = { "ВС", "ПН", "ВТ", "СР", "ЧТ", "ПТ", "СБ" };
        int VisotaStrokGrafik = PlanData.VisotaStrokGrafikPD;
        /// <summary>
        /// Width of one day column and height of one bar row; 31 columns span 372 units.
        /// </summary>
        float ViStGrMini = 12;
        public async void Draw(ICanvas canvas, RectF dirtyRect)
        {
            ColorByte cviet6 = new ColorByte(Preferences.Default.Get("Tema", "RoyalBlue"));
            canvas.FillColor = Color.FromRgba(cviet6.RedChannel, cviet6.GreenChannel, cviet6.BlueChannel, (byte)255);
            canvas.FillRoundedRectangle(0, 0, 400, 1000, 3);
            // h counts every day strip and bar row drawn so far across all months; each one adds
            // ViStGrMini + 2 = 14 to the vertical offset.
            int h = 0;

            for (int i = 1; i <= 12; i++)
            {
                canvas.FontColor = Colors.White;//цвет текста
                canvas.FontSize = 12;//размер шрифта

                // The block for month i starts at (VisotaStrokGrafik + 16) * (i - 1) + 14 * h;
                // after month 1 with two bars, h is 3 when month 2 begins.
                canvas.DrawString((PlanData.VremiaPerevodNachalo.AddMonths(i - 1)).ToString("Y", myDTFI), 0, (this.VisotaStrokGrafik + 2 + ViStGrMini + 2) * (i - 1) + h * (ViStGrMini + 2), this.VisotaStrokGrafik * 3, this.VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center, TextFlow.ClipBounds, 0);
                for (int ii = 1; ii <= 31; ii++)
                {
                    canvas.FontColor = Colors.White;//цвет текста
                    canvas.FontSize = 8;//размер шрифта
                    canvas.DrawString(ii.ToString(), (ii - 1) * this.ViStGrMini, (this.VisotaStrokGrafik + 2 + ViStGrMini + 2) * (i - 1) + VisotaStrokGrafik + h * (ViStGrMini + 2), ViStGrMini, ViStGrMini, HorizontalAlignment.Center, VerticalAlignment.Center, TextFlow.ClipBounds, 0);
                }

                List<AssignmentShift> p_SMO = new List<AssignmentShift>();
                // Walks every day from the month's start up to the day before the same date one
                // month later, inclusive.
                for (DateTime dd = PlanData.VremiaPerevodNachalo.AddMonths(i - 1); dd <= PlanData.VremiaPerevodNachalo.AddMonths((i-1) + 1).AddDays(-1); dd = dd.AddDays(1))
                {
                    // Dates are parsed with the ru-RU format, so Otschet, Okonchan and Sozdan must
                    // be stored that way; Kind 1000 is excluded, and Last after ordering by Sozdan
                    // gives the latest-created assignment covering dd.
                    var pTodo = from todo in PlanData.ListP_SMO.Where(todo => DateTime.Parse(todo.Otschet, my_ru_Ru) <= dd && DateTime.Parse(todo.Okonchan, my_ru_Ru) >= dd).Where(todo => todo.Kind != 1000).OrderBy(todo => DateTime.Parse(todo.Sozdan, my_ru_Ru)) select todo;
                    if (pTodo.Count() != 0 && !p_SMO.Contains(pTodo.Last()))
                    {
                        p_SMO.Add(pTodo.Last());
                    }
                }
                // Bars are stacked in order of creation, not in order of first appearance within
                // the month.
                p_SMO = p_SMO.OrderBy(x => (DateTime.Parse(x.Sozdan, my_ru_Ru))).ToList();

                AssignmentShift p_SMOstaryi = new AssignmentShift();
                bool idifferent = false;

                // Skips past the day-number strip so the first bar sits one row below it.
                h++;

                foreach (AssignmentShift d in p_SMO)
                {

                    if (idifferent) { h++; }
                    // Starts on or before the month start and ends on or after its last day: a
                    // brown bar across all 31 columns.
                    if (DateTime.Parse(d.Otschet, my_ru_Ru) <= PlanData.VremiaPerevodNachalo.AddMonths(i - 1) && DateTime.Parse(d.Okonchan, my_ru_Ru) >= PlanData.VremiaPerevodNachalo.AddMonths((i - 1) + 1).AddDays(-1))
                    {
                        canvas.FillColor = Colors.Brown;
                        canvas.FillRoundedRectangle(0, (this.VisotaStrokGrafik + 2 + ViStGrMini + 2) * (i - 1) + VisotaStrokGrafik + h * (ViStGrMini + 2), ViStGrMini * 31, ViStGrMini, 3);
                    }
                    // Starts inside the month and runs past its end: a blue bar from the start
                    // day's column to column 31; a start on day 10 gives x 108 and width 264.
                    if (DateTime.Parse(d.Otschet, my_ru_Ru) > PlanData.VremiaPerevodNachalo.AddMonths(i - 1) && DateTime.Parse(d.Okonchan, my_ru_Ru) >= PlanData.VremiaPerevodNachalo.AddMonths((i - 1) + 1).AddDays(-1))
                    {
                        canvas.FillColor = Colors.Blue;
                        canvas.FillRoundedRectangle((DateTime.Parse(d.Otschet, my_ru_Ru).Day - 1) * this.ViStGrMini, (this.VisotaStrokGrafik + 2 + ViStGrMini + 2) * (i - 1) + VisotaStrokGrafik + h * (ViStGrMini + 2), ViStGrMini * 31 - ((DateTime.Parse(d.Otschet, my_ru_Ru).Day - 1) * this.ViStGrMini), ViStGrMini, 3);
                    }
                    // Started earlier and ends inside the month: a yellow bar from column 1
                    // through the end day, with width Day * 12.
                    if (DateTime.Parse(d.Otschet, my_ru_Ru) <= PlanData.VremiaPerevodNachalo.AddMonths(i - 1) && DateTime.Parse(d.Okonchan, my_ru_Ru) < PlanData.VremiaPerevodNachalo.AddMonths((i - 1) + 1).AddDays(-1))
                    {
                        canvas.FillColor = Colors.Yellow;
                        canvas.FillRoundedRectangle(0 * this.ViStGrMini, (this.VisotaStrokGrafik + 2 + ViStGrMini + 2) * (i - 1) + VisotaStrokGrafik + h * (ViStGrMini + 2), DateTime.Parse(d.Okonchan, my_ru_Ru).Day * this.ViStGrMini, ViStGrMini, 3);
                    }
                    // Starts and ends inside the month: a violet bar covering both end days
                    // inclusive, width (end - start + 1) * 12; days 5 to 9 give x 48 and width 60.
                    if (DateTime.Parse(d.Otschet, my_ru_Ru) > PlanData.VremiaPerevodNachalo.AddMonths(i - 1) && DateTime.Parse(d.Okonchan, my_ru_Ru) < PlanData.VremiaPerevodNachalo.AddMonths((i - 1) + 1).AddDays(-1))
                    {
                        canvas.FillColor = Colors.Violet;
                        canvas.FillRoundedRectangle((DateTime.Parse(d.Otschet, my_ru_Ru).Day - 1) * this.ViStGrMini, (this.VisotaStrokGrafik + 2 + ViStGrMini + 2) * (i - 1) + VisotaStrokGrafik + h * (ViStGrMini + 2), ((DateTime.Parse(d.Okonchan, my_ru_Ru).Day + 1) * this.ViStGrMini) - DateTime.Parse(d.Otschet, my_ru_Ru).Day * this.ViStGrMini, ViStGrMini, 3);
                    }

                    // One row per bar, so the next bar, or the next month's title, starts 14 units
                    // lower.
                    h++;
                    p_SMOstaryi = d;
                }
            }

        }

    }
}
