/*
 * Draws a one-day timeline comparing several people's shifts on a 400-pixel-wide canvas where the
 * horizontal axis is the 1440 minutes of a day. For each entry in PlanData.SmencchikiSravnenie it
 * draws one row: the name, then bars built from ShiftDay objects for the day before, the compared
 * day (PlanData.VremiaSravnenie) and the day after, then hour ticks. Hour labels are drawn along
 * the top. A lime marker for the current time is added when the compared day is today. All
 * geometry comes from the minutes-to-pixels factor koefschirini and the row pitch visota + 20.
 */
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using AldeNor.Clases;
using Scheduler.Models;
using System;
using System.Globalization;
using System.Linq;

namespace AldeNor.Drawables
{
    public class SravnenieDenDrawable : IDrawable
    {
        

        public async void Draw(ICanvas canvas, RectF dirtyRect)
        {


            // top keeps its initial 15 only when there are no rows, and that value is then used by
            // the current-time marker; visota is the bar height, and each row takes visota + 20 =
            // 49 px.
            int top = 15;
            int visota = 29;
            // myDTFI supplies the "t" (short time) pattern of the current culture for every time
            // label drawn here.
            var myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
            var my_en_US = new CultureInfo("en-US").DateTimeFormat;
            var my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;

            ColorByte  colorfonshrifta;
            ColorByte colorfona;
            // The backdrop colour comes from the "Tema" preference, defaulting to "RoyalBlue", and
            // is converted to channels by ColorByte.
            colorfonshrifta = new ColorByte(Preferences.Default.Get("Tema", "RoyalBlue"));
            canvas.FillColor = Microsoft.Maui.Graphics.Color.FromRgba(colorfonshrifta.RedChannel, colorfonshrifta.GreenChannel, colorfonshrifta.BlueChannel, (byte)255); //цвет фона подложки
            // The height grows with the row count, e.g. 3 rows give 49 * 3 + 30 = 177 px.
            canvas.FillRoundedRectangle(0, 0, 400, (visota + 20) * PlanData.SmencchikiSravnenie.Count() + 30, 10); // фон подложки

            DateTime VremiaSravnenie = PlanData.VremiaSravnenie;
            // Pixels per minute equal 400 / 1440 ≈ 0.2778, so a full day spans the 400 px width;
            // e.g. 06:00 = 360 min → 100 px.
            double koefschirini = (double)1 / ((double)1440 / (double)400); // Поиск коэффициента соотношения минут к пикселям
            DateTime poisk = VremiaSravnenie.AddDays(-1);
            


            // With an empty list only the backdrop, the hour labels and possibly the time marker
            // are drawn.
            if (PlanData.SmencchikiSravnenie.Count() != 0)
            {
                int strokidlyaseniya = 1;
                foreach (var VARIABLE in PlanData.SmencchikiSravnenie)
                {
                    // This is reset for every row so that i = 1, 2, 3 visit the previous, compared
                    // and next day in that order.
                    poisk = VremiaSravnenie.AddDays(-1);
                    // Row 1 starts at y = 30 and row 2 at y = 79; the name is drawn 22 px above
                    // the bar in a box 87 px wide.
                    top = (visota + 20) * (strokidlyaseniya - 1) + 30;
                    canvas.FontColor = Colors.White;
                    canvas.FontSize = 12;
                    canvas.DrawString(VARIABLE.Nazvanie, 0, top-22, visota * 3, visota, HorizontalAlignment.Center, VerticalAlignment.Center);


                    for (int i = 1; i <= 3; i++)
                    {
                        // A day is drawn when there is no author, the entry has no account (0) or
                        // belongs to the author, or, for someone else's entry with a non-empty
                        // PoList, when poisk lies inside that row's range. The range arrays are
                        // indexed by row - 1, so they must run parallel to SmencchikiSravnenie and
                        // be at least as long.
                        if (Clases.AppGlobals.Autor == null || VARIABLE.UserAccountId == 0 || VARIABLE.UserAccountId == Clases.AppGlobals.Autor.Id || (VARIABLE.UserAccountId != Clases.AppGlobals.Autor.Id & Clases.AppGlobals.PoList.Count() != 0 & PlanData.VremiaSravneniePoNachalo[strokidlyaseniya - 1] <= poisk & PlanData.VremiaSravneniePoKonets[strokidlyaseniya - 1] >= poisk)) 
                        {
                            // A separate ShiftDay is built for each row and day; nothing is drawn
                            // unless its query returned data and it has a shift.
                            ShiftDay den = new ShiftDay(poisk, VARIABLE);

                            if (den.ZaprosNePustoi)
                            {

                                if (den.Smena)
                                {
                                    colorfona = new ColorByte(den.SmenaTsvet);
                                    // For the previous day, a bar is drawn only when
                                    // SmenaOkonchanGal is 1. It runs from the left edge to the
                                    // end's time of day, e.g. ending 07:00 → 420 min →
                                    // ceil(116.67) = 117 px.
                                    if (den.SmenaOkonchanGal == 1 & i == 1)
                                    {
                                        TimeSpan ostatoks3 = den.SmenaOkonchan - den.SmenaOkonchan.Date;
                                        TimeSpan ostatok1 = den.SmenaOkonchan - den.SmenaNachalo;
                                        canvas.FillColor = Microsoft.Maui.Graphics.Color.FromRgba(colorfona.RedChannel, colorfona.GreenChannel, colorfona.BlueChannel, (byte)255); // цвет фона окончания смены
                                        canvas.FillRoundedRectangle(0, top, (int)Math.Ceiling(ostatoks3.TotalMinutes * koefschirini), visota, 6);
                                        canvas.FontColor = Colors.White;          // цыфры времени на граничных датах
                                        canvas.FontSize = 12;
                                        // The 80 px label box starts 40 px left of the bar end so
                                        // the text is centred on it, 14 px above the bar's bottom.
                                        canvas.DrawString(den.SmenaOkonchan.ToString("t", myDTFI), (int)Math.Ceiling(ostatoks3.TotalMinutes * koefschirini) - 40, visota + top - 15, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);

                                    }
                                    // The fill colour is set here once for all four compared-day
                                    // branches below, each of which requires i == 2.
                                    var colorfona2 = new ColorByte(den.SmenaTsvet);
                                    canvas.FillColor = Microsoft.Maui.Graphics.Color.FromRgba(colorfona2.RedChannel, colorfona2.GreenChannel, colorfona2.BlueChannel, (byte)255);
                                    // Start flag 1 with end flag 0 draws a bar from the left edge
                                    // to the end time, labelled with the end time.
                                    if (den.SmenaNachaloGal == 1 & den.SmenaOkonchanGal == 0 & i == 2)
                                    {
                                        TimeSpan ostatoks1 = den.SmenaOkonchan - den.SmenaOkonchan.Date;
                                        TimeSpan ostatoks2 = den.SmenaOkonchan - den.SmenaOkonchan.Date;
                                        canvas.FillRoundedRectangle(0, top, (int)Math.Ceiling(ostatoks1.TotalMinutes * koefschirini), visota, 6);
                                        canvas.FontColor = Colors.White;          // цыфры времени на граничных датах
                                        canvas.FontSize = 12;
                                        canvas.DrawString(den.SmenaOkonchan.ToString("t", myDTFI), (int)Math.Ceiling(ostatoks2.TotalMinutes * koefschirini) - 40, visota + top - 15, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                                    }
                                    else if (den.SmenaNachaloGal == 0 & den.SmenaOkonchanGal == 1 & i == 2)
                                    {
                                        // Start flag 0 with end flag 1 draws a bar from the start
                                        // time to midnight, e.g. 22:00 → x = ceil(366.67) = 367,
                                        // width = ceil(120 * 0.2778) = 34.
                                        TimeSpan ostatoks1 = den.SmenaNachalo - den.SmenaNachalo.Date;
                                        TimeSpan ostatoks2 = den.SmenaNachalo.Date.AddDays(1) - den.SmenaNachalo;
                                        canvas.FillRoundedRectangle((int)Math.Ceiling(ostatoks1.TotalMinutes * koefschirini), top, (int)Math.Ceiling(ostatoks2.TotalMinutes * koefschirini), visota, 6);
                                        canvas.FontColor = Colors.White;          // цыфры времени на граничных датах
                                        canvas.FontSize = 12;
                                        canvas.DrawString(den.SmenaNachalo.ToString("t", myDTFI), (int)Math.Ceiling(ostatoks1.TotalMinutes * koefschirini) - 40, visota + top - 15, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                                    }
                                    else if (den.SmenaNachaloGal == 0 & den.SmenaOkonchanGal == 0 & i == 2)
                                    {
                                        // Both flags 0 means the shift lies within the day, e.g.
                                        // 08:00–17:00 → x = ceil(133.33) = 134, width = ceil(150)
                                        // = 150.
                                        TimeSpan ostatoks1 = den.SmenaNachalo - den.SmenaNachalo.Date;
                                        TimeSpan ostatoks2 = den.SmenaOkonchan - den.SmenaNachalo;
                                        canvas.FillRoundedRectangle((int)Math.Ceiling(ostatoks1.TotalMinutes * koefschirini), top, (int)Math.Ceiling(ostatoks2.TotalMinutes * koefschirini), visota, 6);
                                        canvas.FontColor = Colors.White;          // цыфры времени на граничных датах
                                        canvas.FontSize = 12;
                                        canvas.DrawString(den.SmenaNachalo.ToString("t", myDTFI), (int)Math.Ceiling(ostatoks1.TotalMinutes * koefschirini) - 40, visota + top - 15, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center); // начала смены на граничных датах
                                        canvas.FontColor = Colors.White;          // цыфры времени конца смены на граничных датах
                                        canvas.FontSize = 12;
                                        // The end label is centred at start x + width (284 in the
                                        // 08:00–17:00 case).
                                        canvas.DrawString(den.SmenaOkonchan.ToString("t", myDTFI), (int)Math.Ceiling(ostatoks2.TotalMinutes * koefschirini) + (int)Math.Ceiling(ostatoks1.TotalMinutes * koefschirini) - 40, visota + top - 15, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);

                                    }
                                    else if (den.SmenaNachaloGal == 1 & den.SmenaOkonchanGal == 1 & i == 2)
                                    {
                                        // Both flags 1 fills the whole 400 px row with no time
                                        // labels.
                                        canvas.FillRoundedRectangle(0, top, (int)Math.Ceiling(1440 * koefschirini), visota, 6);

                                    }

                                    // For the next day, when its SmenaNachaloGal is 1, a bar is
                                    // drawn from that shift's start time of day to midnight, the
                                    // same geometry as the compared-day start-to-midnight case.
                                    if (den.SmenaNachaloGal == 1 & i == 3)
                                    {
                                        var colorfona3 = new ColorByte(den.SmenaTsvet);
                                        canvas.FillColor = Microsoft.Maui.Graphics.Color.FromRgba(colorfona3.RedChannel, colorfona3.GreenChannel, colorfona3.BlueChannel, (byte)255);
                                        TimeSpan ostatoks1 = den.SmenaNachalo - den.SmenaNachalo.Date;
                                        TimeSpan ostatoks2 = den.SmenaNachalo.Date.AddDays(1) - den.SmenaNachalo;
                                        canvas.FillRoundedRectangle((int)Math.Ceiling(ostatoks1.TotalMinutes * koefschirini), top, (int)Math.Ceiling(ostatoks2.TotalMinutes * koefschirini), visota, 6);
                                        canvas.FontColor = Colors.White;          // цыфры времени на граничных датах
                                        canvas.FontSize = 12;
                                        canvas.DrawString(den.SmenaNachalo.ToString("t", myDTFI), (int)Math.Ceiling(ostatoks1.TotalMinutes * koefschirini) - 40, visota + top - 15, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                                    }
                                }
                            }
                        }
                        // poisk advances after every pass, whether or not anything was drawn,
                        // which keeps i and the visited date in step.
                        poisk = poisk.AddDays(1);
                    }
                    // One tick is drawn per hour at x = i * 16.67 px; every fourth hour gets a
                    // longer, thicker tick.
                    for (int i = 0; i <= 24; i++)
                    {
                        switch (i)
                        {
                            case 0:
                            case 4:
                            case 8:
                            case 12:
                            case 16:
                            case 20:
                            case 24:
                                canvas.StrokeColor = Colors.White;    // вертикальные деления горизонтальной шкалы
                                canvas.StrokeSize = 2;
                                // e.g. i = 12 → 12 * 0.2778 * 60 = 200 px, the middle of the row.
                                canvas.DrawLine((int)(i * koefschirini * 60), top, (int)(i * koefschirini * 60), top + 10);
                                break;
                            default:
                                canvas.StrokeColor = Colors.White;    // вертикальные деления горизонтальной шкалы
                                canvas.StrokeSize = 1;
                                canvas.DrawLine((int)(i * koefschirini * 60), top, (int)(i * koefschirini * 60), top + 5);
                                break;
                        }
                    }
                    // The row counter also indexes the range arrays in the visibility check.
                    strokidlyaseniya = strokidlyaseniya + 1;
                }
            }
            // Labels only print the time, so using today's midnight instead of the compared date
            // does not change them; i = 6 adds 24 h and prints the next midnight.
            DateTime VremiaSravneniyaSutki = DateTime.Now.Date;

            for (int i = 0; i <= 6; i++)
            {
                canvas.FontColor = Colors.White;          // цыфры времени горизонтальной подписи
                canvas.FontSize = 12;

                canvas.FontSize = 12;
                // Labels sit every 66.67 px with growing left shifts so they stay inside the
                // width: i = 0 → x = -17, i = 1 → 36, i = 6 → 357.
                if (i == 0)
                {
                    
                    canvas.DrawString(VremiaSravneniyaSutki.AddHours(i * 4).ToString("t", myDTFI), (int)(i * koefschirini * 60 * 4) - 17, 0, 60, 14, HorizontalAlignment.Center, VerticalAlignment.Center);

                }
                else if (i == 6)
                {
                    canvas.DrawString(VremiaSravneniyaSutki.AddHours(i * 4).ToString("t", myDTFI), (int)(i * koefschirini * 60 * 4) - 13 - 13 - 17, 0, 60, 14, HorizontalAlignment.Center, VerticalAlignment.Center);
                }
                else
                {

                    canvas.DrawString(VremiaSravneniyaSutki.AddHours(i * 4).ToString("t", myDTFI), (int)(i * koefschirini * 60 * 4) - 13 - 17, 0, 60, 14, HorizontalAlignment.Center, VerticalAlignment.Center);
                }



            }
            // Parsing a time-only string gives that time on today's date, so this is the time
            // elapsed since today's midnight.
            TimeSpan Ostatok2 = DateTime.Now - DateTime.Parse("12:00 AM");
            // маркер отстсчитывающий текущее время
            if (VremiaSravnenie.Date == DateTime.Now.Date)
            {
                // The line runs from y = 30 to the bottom of the last row's bar, because top still
                // holds that row's value. For example, 13:30 → 810 min → ceil(225) = 225, and the
                // line is drawn at x = 223.
                canvas.StrokeColor = Colors.Lime;
                canvas.StrokeSize = 2;
                canvas.DrawLine((int)Math.Ceiling(Ostatok2.TotalMinutes * koefschirini) - 2, 30, (int)Math.Ceiling(Ostatok2.TotalMinutes * koefschirini) - 2, top + visota);
                canvas.FontColor = Colors.Lime;          // цыфры времени на граничных датах
                canvas.FontSize = 18;
                // The current time is printed in larger lime text just below the last row, centred
                // on the marker.
                canvas.DrawString(DateTime.Now.ToString("t", myDTFI), (int)Math.Ceiling(Ostatok2.TotalMinutes * koefschirini) - 40, visota + top, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
            }
            
        }
    }
}
