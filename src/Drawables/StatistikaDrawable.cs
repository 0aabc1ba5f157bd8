/*
 * Totals worked hours and holiday hours over the inclusive day range from
 * CalendarState.VremiaStatistikaNachalo to VremiaStatistikaKonets, and draws them as white text on
 * a rounded panel in the theme color. CalendarState.SmencchikGrafikStatistika picks the source:
 * DenGrafik days built from GrafikStatistika and BrigadaStatistika, or ShiftDay days built from
 * SmencchikStatistika. For each day i it inspects i-1, i and i+1, because a neighbouring day's
 * shift can run across midnight into day i; the SmenaNachaloGal and SmenaOkonchanGal flags choose
 * which slice is credited. A slice also counts as holiday time when day i itself has holiday type
 * 1. All inputs are shared static state read during Draw, so that state has to be filled in before
 * a redraw.
 */
using Microsoft.Maui.Graphics;
using AldeNor.Clases;
using Scheduler.Models;
using System;
using System.Globalization;
using System.Text;

namespace AldeNor.Drawables;

public class StatistikaDrawable : IDrawable
{
    /// <summary>
    /// Both totals are recomputed from zero on every call; nothing is kept between draws.
    /// </summary>
    public void Draw(ICanvas canvas, RectF dirtyRect)
    {
        // Current-culture format info, used only for the two range dates in the text.
        DateTimeFormatInfo dTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;//Для локальных дат
        // i walks forward one day at a time from the range start, keeping the start's time of day.
        // If the end is before the start, the loop never runs and both totals print as 0.
        DateTime i = CalendarState.VremiaStatistikaNachalo;
        DateTime d_1;
        // time_span collects every credited slice, and time_span_pr collects only the slices
        // credited to days whose holiday type is 1.
        TimeSpan time_span = new TimeSpan();
        TimeSpan time_span_pr = new TimeSpan();
        StringBuilder msg = new StringBuilder();

        // The "Tema" preference names a ColorByte key. The panel is painted before any early
        // return, so a missing schedule still shows an empty colored panel.
        ColorByte color_back = new ColorByte(Microsoft.Maui.Storage.Preferences.Default.Get("Tema", "RoyalBlue"));
        canvas.FillColor = Color.FromRgba(color_back.RedChannel, color_back.GreenChannel, color_back.BlueChannel, (byte)255);
        canvas.FillRoundedRectangle(0, 0, 400, 150, 10);

        if (!CalendarState.SmencchikGrafikStatistika)
        {
            // Режим Графика
            if (CalendarState.GrafikStatistika == null)
            {
                // With no schedule, Draw returns right after the background, so no text is drawn
                // at all.
                return;
            }

            while (i <= CalendarState.VremiaStatistikaKonets)
            {
                // j = -1, 0 and 1 select the day before i, day i and the day after. den describes
                // that neighbour, while denCurrent always describes i and decides the holiday
                // share.
                for (int j = -1; j <= 1; j++)
                {
                    d_1 = i.AddDays(j);
                    if ((CalendarState.GrafikStatistika != null) && (CalendarState.BrigadaStatistika != null))
                    {
                        DenGrafik den = new DenGrafik(d_1, CalendarState.GrafikStatistika, CalendarState.BrigadaStatistika);

                        // Only days whose lookup returned data and that are shift days contribute
                        // anything.
                        if ((den.ZaprosNePustoi) && (den.Smena))
                        {
                            DenGrafik denCurrent = new DenGrafik(i, CalendarState.GrafikStatistika, CalendarState.BrigadaStatistika);

                            // For the previous day's shift with SmenaOkonchanGal 1, this credits
                            // the span from midnight to its end time; an end at 06:00 adds 6 h. No
                            // break is deducted for this slice.
                            if ((den.SmenaOkonchanGal == 1) & (j == -1))
                            {
                                TimeSpan a = den.SmenaOkonchan - den.SmenaOkonchan.Date;
                                time_span = time_span.Add(a);

                                if (denCurrent.PrazdnikTip == 1)
                                {
                                    time_span_pr = time_span_pr.Add(a);
                                }
                            }

                            // These four own-day branches are mutually exclusive, and each one
                            // deducts the break once when PererivStatistika is set. This first
                            // branch credits midnight up to SmenaOkonchan's time of day.
                            if ((den.SmenaNachaloGal == 1) & (den.SmenaOkonchanGal == 0) & (j == 0))
                            {
                                TimeSpan a = den.SmenaOkonchan - den.SmenaOkonchan.Date;
                                time_span = time_span.Add(a);

                                if (CalendarState.PererivStatistika)
                                {
                                    // SmenaPereriv is taken as minutes, so a value of 30 subtracts
                                    // 0.5 h.
                                    TimeSpan pereriv = new TimeSpan(0, den.SmenaPereriv, 0);
                                    time_span = time_span.Add(-pereriv);
                                }

                                if (denCurrent.PrazdnikTip == 1)
                                {
                                    time_span_pr = time_span_pr.Add(a);
                                    if (CalendarState.PererivStatistika)
                                    {
                                        TimeSpan pereriv = new TimeSpan(0, den.SmenaPereriv, 0);
                                        time_span_pr = time_span_pr.Add(-pereriv);
                                    }
                                }
                            }
                            else if ((den.SmenaNachaloGal == 0) & (den.SmenaOkonchanGal == 1) & (j == 0))
                            {
                                // Credits the span from SmenaNachalo to the next midnight: a 22:00
                                // start adds 2 h, minus the break if that is enabled.
                                TimeSpan a = den.SmenaNachalo.Date.AddDays(1) - den.SmenaNachalo;
                                time_span = time_span.Add(a);

                                if (CalendarState.PererivStatistika)
                                {
                                    TimeSpan pereriv = new TimeSpan(0, den.SmenaPereriv, 0);
                                    time_span = time_span.Add(-pereriv);
                                }

                                if (denCurrent.PrazdnikTip == 1)
                                {
                                    time_span_pr = time_span_pr.Add(a);
                                    if (CalendarState.PererivStatistika)
                                    {
                                        TimeSpan pereriv = new TimeSpan(0, den.SmenaPereriv, 0);
                                        time_span_pr = time_span_pr.Add(-pereriv);
                                    }
                                }
                            }
                            else if ((den.SmenaNachaloGal == 0) & (den.SmenaOkonchanGal == 0) & (j == 0))
                            {
                                // Credits end minus start: 08:00 to 17:00 with a 60-minute break
                                // gives 8 h.
                                TimeSpan a = den.SmenaOkonchan - den.SmenaNachalo;
                                time_span = time_span.Add(a);

                                if (CalendarState.PererivStatistika)
                                {
                                    TimeSpan pereriv = new TimeSpan(0, den.SmenaPereriv, 0);
                                    time_span = time_span.Add(-pereriv);
                                }

                                if (denCurrent.PrazdnikTip == 1)
                                {
                                    time_span_pr = time_span_pr.Add(a);
                                    if (CalendarState.PererivStatistika)
                                    {
                                        TimeSpan pereriv = new TimeSpan(0, den.SmenaPereriv, 0);
                                        time_span_pr = time_span_pr.Add(-pereriv);
                                    }
                                }
                            }
                            else if ((den.SmenaNachaloGal == 1) & (den.SmenaOkonchanGal == 1) & (j == 0))
                            {
                                // With both flags set this credits exactly 24 h, since two
                                // consecutive midnights of a DateTime always differ by one day.
                                time_span = time_span.Add(den.SmenaOkonchan.Date.AddDays(1) - den.SmenaOkonchan.Date);

                                if (CalendarState.PererivStatistika)
                                {
                                    TimeSpan pereriv = new TimeSpan(0, den.SmenaPereriv, 0);
                                    time_span = time_span.Add(-pereriv);
                                }

                                if (denCurrent.PrazdnikTip == 1)
                                {
                                    time_span_pr = time_span_pr.Add(den.SmenaOkonchan.Date.AddDays(1) - den.SmenaOkonchan.Date);
                                    if (CalendarState.PererivStatistika)
                                    {
                                        TimeSpan pereriv = new TimeSpan(0, den.SmenaPereriv, 0);
                                        time_span_pr = time_span_pr.Add(-pereriv);
                                    }
                                }
                            }

                            // For the next day's shift with SmenaNachaloGal 1, this credits the
                            // span from its start to the following midnight; a 20:00 start adds 4
                            // h, with no break deducted.
                            if ((den.SmenaNachaloGal == 1) & (j == 1))
                            {
                                TimeSpan a = den.SmenaNachalo.Date.AddDays(1) - den.SmenaNachalo;
                                time_span = time_span.Add(a);

                                if (denCurrent.PrazdnikTip == 1)
                                {
                                    time_span_pr = time_span_pr.Add(a);
                                }
                            }
                        }
                    }
                }
                i = i.AddDays(1);
            }
        }
        else
        {
            // Режим Сменщика
            if (CalendarState.SmencchikStatistika == null) 
            {
                return;
            }

            while (i <= CalendarState.VremiaStatistikaKonets)
            {
                for (int j = -1; j <= 1; j++)
                {
                    d_1 = i.AddDays(j);
                    if (CalendarState.SmencchikStatistika != null)
                    {
                        // & binds tighter than ||, so this reads: no Autor, or the UserAccountId
                        // is 0 or Autor.Id, or else PoList is non-empty and i lies within
                        // VremiaStatistikaPoNachalo..VremiaStatistikaPoKonets. The Autor null test
                        // comes first, so Autor.Id is not read when Autor is null.
                        if ((AppGlobals.Autor == null) || (CalendarState.SmencchikStatistika.UserAccountId == 0) || (CalendarState.SmencchikStatistika.UserAccountId == AppGlobals.Autor.Id) || !(CalendarState.SmencchikStatistika.UserAccountId == AppGlobals.Autor.Id) & (AppGlobals.PoList.Count() != 0) & (CalendarState.VremiaStatistikaPoNachalo <= i) & (CalendarState.VremiaStatistikaPoKonets >= i))
                        {
                            ShiftDay den = new ShiftDay(d_1, CalendarState.SmencchikStatistika);

                            // On top of the checks used in schedule mode, only days with
                            // PerevodTip 0 are counted, and the holiday share is read from
                            // HolidayType.
                            if ((den.ZaprosNePustoi) && (den.Smena) && (den.PerevodTip == 0))
                            {
                                ShiftDay denCurrent =
                                    new ShiftDay(i, CalendarState.SmencchikStatistika);
                                // The slice rules below mirror the schedule-mode branches one for
                                // one, so a change to either set has to be made in both.
                                if ((den.SmenaOkonchanGal == 1) & (j == -1))
                                {
                                    TimeSpan a = den.SmenaOkonchan - den.SmenaOkonchan.Date;
                                    time_span = time_span.Add(a);

                                    if (denCurrent.HolidayType == 1)
                                    {
                                        time_span_pr = time_span_pr.Add(a);
                                    }
                                }

                                if ((den.SmenaNachaloGal == 1) & (den.SmenaOkonchanGal == 0) & (j == 0))
                                {
                                    TimeSpan a = den.SmenaOkonchan - den.SmenaOkonchan.Date;
                                    time_span = time_span.Add(a);

                                    if (CalendarState.PererivStatistika)
                                    {
                                        TimeSpan pereriv = new TimeSpan(0, den.SmenaPereriv, 0);
                                        time_span = time_span.Add(-pereriv);
                                    }

                                    if (denCurrent.HolidayType == 1)
                                    {
                                        time_span_pr = time_span_pr.Add(a);
                                        if (CalendarState.PererivStatistika)
                                        {
                                            TimeSpan pereriv = new TimeSpan(0, den.SmenaPereriv, 0);
                                            time_span_pr = time_span_pr.Add(-pereriv);
                                        }
                                    }
                                }
                                else if ((den.SmenaNachaloGal == 0) & (den.SmenaOkonchanGal == 1) & (j == 0))
                                {
                                    TimeSpan a = den.SmenaNachalo.Date.AddDays(1) - den.SmenaNachalo;
                                    time_span = time_span.Add(a);

                                    if (CalendarState.PererivStatistika)
                                    {
                                        TimeSpan pereriv = new TimeSpan(0, den.SmenaPereriv, 0);
                                        time_span = time_span.Add(-pereriv);
                                    }

                                    if (denCurrent.HolidayType == 1)
                                    {
                                        time_span_pr = time_span_pr.Add(a);
                                        if (CalendarState.PererivStatistika)
                                        {
                                            TimeSpan pereriv = new TimeSpan(0, den.SmenaPereriv, 0);
                                            time_span_pr = time_span_pr.Add(-pereriv);
                                        }
                                    }
                                }
                                else if ((den.SmenaNachaloGal == 0) & (den.SmenaOkonchanGal == 0) & (j == 0))
                                {
                                    TimeSpan a = den.SmenaOkonchan - den.SmenaNachalo;
                                    time_span = time_span.Add(a);

                                    if (CalendarState.PererivStatistika)
                                    {
                                        TimeSpan pereriv = new TimeSpan(0, den.SmenaPereriv, 0);
                                        time_span = time_span.Add(-pereriv);
                                    }

                                    if (denCurrent.HolidayType == 1)
                                    {
                                        time_span_pr = time_span_pr.Add(a);
                                        if (CalendarState.PererivStatistika)
                                        {
                                            TimeSpan pereriv = new TimeSpan(0, den.SmenaPereriv, 0);
                                            time_span_pr = time_span_pr.Add(-pereriv);
                                        }
                                    }

                                }
                                else if ((den.SmenaNachaloGal == 1) & (den.SmenaOkonchanGal == 1) & (j == 0))
                                {
                                    time_span = time_span.Add(den.SmenaOkonchan.Date.AddDays(1) - den.SmenaOkonchan.Date);

                                    if (CalendarState.PererivStatistika)
                                    {
                                        TimeSpan pereriv = new TimeSpan(0, den.SmenaPereriv, 0);
                                        time_span = time_span.Add(-pereriv);
                                    }

                                    if (denCurrent.HolidayType == 1)
                                    {
                                        time_span_pr = time_span_pr.Add(den.SmenaOkonchan.Date.AddDays(1) - den.SmenaOkonchan.Date);
                                        if (CalendarState.PererivStatistika)
                                        {
                                            TimeSpan pereriv = new TimeSpan(0, den.SmenaPereriv, 0);
                                            time_span_pr = time_span_pr.Add(-pereriv);
                                        }
                                    }
                                }

                                if ((den.SmenaNachaloGal == 1) & (j == 1))
                                {

                                    TimeSpan a = den.SmenaNachalo.Date.AddDays(1) - den.SmenaNachalo;
                                    time_span = time_span.Add(a);

                                    if (denCurrent.HolidayType == 1)
                                    {
                                        time_span_pr = time_span_pr.Add(a);
                                    }
                                }
                            }

                        }
                    }
                }
                i = i.AddDays(1);
            }
        }

        // The text holds the range start and end in the current culture's short date format,
        // followed by each total in hours.
        msg.Append("Отработанное время \n");
        msg.Append("с " + CalendarState.VremiaStatistikaNachalo.ToString("d", dTFI) + "\n");
        msg.Append("по " + CalendarState.VremiaStatistikaKonets.ToString("d", dTFI) + "\n");
        // TotalHours is rounded to two decimals and printed with the current culture's decimal
        // separator, so 37 h 20 min prints as 37.33.
        msg.Append(Math.Round((time_span.TotalHours), 2).ToString() + "ч. \n");

        msg.Append("Прадзничных \n");
        msg.Append(Math.Round((time_span_pr.TotalHours), 2).ToString() + "ч. ");

        canvas.FontColor = Colors.White;
        canvas.FontSize = 14;
        // The text box matches the 400 by 150 panel, offset by 5 from its corner.
        canvas.DrawString(msg.ToString(), 5, 5, 400, 150, HorizontalAlignment.Left, VerticalAlignment.Top);
    }
}
