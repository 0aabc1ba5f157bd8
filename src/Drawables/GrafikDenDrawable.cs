/*
 * Draws a one-day timeline chart on a MAUI canvas. It gives one horizontal track per brigade of
 * the current schedule, with coloured bars for the shifts that touch the selected day, hour ticks,
 * a time-of-day header, a current-time marker and the long date underneath. The schedule and day
 * come from CalendarState, and brigades come from App.BModelRepo filtered by the schedule's
 * GrafikIdG. Shift data comes from a DenGrafik built per brigade and per day. The horizontal scale
 * maps the 1440 minutes of a day onto a 400-pixel width, so every x coordinate is minutes of the
 * day times 5/18.
 */
namespace AldeNor.Drawables
{
    using Microsoft.Maui.Graphics;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Storage;
    using System;
    using System.Linq;
    using Scheduler.Models;
    using System.Globalization;
    using AldeNor.Clases;

    public class GrafikDenDrawable : IDrawable
    {
        /// <summary>
        /// All state is read at draw time, so the chart reflects CalendarState each time the canvas
        /// is redrawn. Nothing is drawn when GrafikGrafik is null or the preliminary query finds
        /// nothing.
        /// </summary>
        public async void Draw(ICanvas canvas, RectF dirtyRect)
        {
            // Vertical position of the current track. The loop overwrites it for each brigade, and
            // the current-time marker and date caption below use the value the last brigade left,
            // or 15 when there are no brigades.
            int yNachalo = 15;
            // Height in pixels of one shift bar. Each track takes this plus 20 pixels for the
            // brigade name above it.
            int visotaStroki = 29;

            // Time labels use the short time pattern "t" of the current culture, so the same time
            // may read as 14:30 or 2:30 PM depending on the device.
            DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
            DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
            DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;

            DateTime VremiaGrafik = CalendarState.VremiaGrafik;
            // Pixels per minute: 1440 minutes times 5/18 gives exactly 400, the width of the
            // background, and one hour is about 16.67 pixels. The cast to double before dividing
            // keeps the integer division 5/18 from yielding 0.
            double koefMinuts2 = (double)5/18;
            

            if (CalendarState.GrafikGrafik != null)
            {
                DenGrafikPredvaritelnii NewDenGrafikPredvaritelnii = new DenGrafikPredvaritelnii(CalendarState.GrafikGrafik);
                if (NewDenGrafikPredvaritelnii.ZaprosNePustoi)
                {
                    // Ordered by Nomer, so the last item processed has the highest number and
                    // fixes where the current-time marker and date caption go.
                    var ListBrigad = App.BModelRepo.GetAllB().Where(todoB => todoB.WorkGroupId == NewDenGrafikPredvaritelnii.GrafikIdG).OrderBy(todoB => todoB.Nomer);
          
                    //фон формы
                    ColorByte TemaColor = new ColorByte(Preferences.Default.Get<string>("Tema", "RoyalBlue"));
                    canvas.FillColor = Color.FromRgba(TemaColor.RedChannel, TemaColor.GreenChannel, TemaColor.BlueChannel, (byte)255);
                    // Height grows by 49 pixels per brigade plus 50 for the header and caption;
                    // with 3 brigades it is 197.
                    canvas.FillRoundedRectangle(0, 0, 400, (visotaStroki + 20) * ListBrigad.Count() + 50, 10);

                    foreach (var item in ListBrigad)
                    {
                        // Starts one day before the selected day. The three iterations below
                        // inspect the previous day, the selected day and the next day, because a
                        // shift crossing midnight from a neighbouring day also occupies part of
                        // the selected day.
                        DateTime d1 = VremiaGrafik.AddDays(-1);
                        // Track position follows Nomer rather than the loop index: Nomer 1 gives y
                        // 30 and Nomer 2 gives y 79. Gaps or repeats in Nomer leave empty or
                        // overlapping tracks.
                        yNachalo = (visotaStroki + 20) * (item.Nomer - 1) + 30;
                        

                        canvas.FontColor = Colors.White;
                        canvas.FontSize = 12;
                        // The name is drawn 22 pixels above the bar, centred in a box three bar
                        // heights wide at the left edge.
                        canvas.DrawString(item.Nazvanie, 0, yNachalo - 22, visotaStroki * 3, visotaStroki, HorizontalAlignment.Center, VerticalAlignment.Center);

                        for (int i1 = 1; i1 <= 3; i1++)
                        {
                            DenGrafik NewDenGrafikait = new DenGrafik(d1, CalendarState.GrafikGrafik, item);
                            if (NewDenGrafikait.ZaprosNePustoi)
                            {
                                if(NewDenGrafikait.Smena)
                                {
                                    ColorByte Tsvet = new ColorByte(NewDenGrafikait.SmenaTsvet);

                                    // Previous day: when its shift has SmenaOkonchanGal equal to
                                    // 1, the bar runs from the left edge to the end time of day.
                                    // For an end at 08:00, 480 minutes times 5/18 is 133.33,
                                    // rounded up to 134 pixels.
                                    if (NewDenGrafikait.SmenaOkonchanGal == 1 & i1 == 1)
                                    {
                                        var dt = NewDenGrafikait.SmenaOkonchan - NewDenGrafikait.SmenaOkonchan.Date;
                                        var dt2 = NewDenGrafikait.SmenaOkonchan - NewDenGrafikait.SmenaNachalo;

                                        canvas.FillColor = Color.FromRgba(Tsvet.RedChannel, Tsvet.GreenChannel, Tsvet.BlueChannel, (byte)255);
                                        canvas.FillRoundedRectangle(0, yNachalo, (int)Math.Ceiling(dt.TotalMinutes * koefMinuts2), visotaStroki, 6);

                                        canvas.FontColor = Colors.White;
                                        canvas.FontSize = 12;
                                        // Each time label is 80 pixels wide and shifted left by 40
                                        // so it centres on the bar edge, in the lower part of the
                                        // track.
                                        canvas.DrawString(NewDenGrafikait.SmenaOkonchan.ToString("t", myDTFI), (int)Math.Ceiling(dt.TotalMinutes * koefMinuts2) - 40, visotaStroki + yNachalo - 15, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                                    }

                                    // Sets the fill colour for the selected-day branches below,
                                    // since the previous-day branch sets its colour only inside
                                    // that branch.
                                    ColorByte Tsvet2 = new ColorByte(NewDenGrafikait.SmenaTsvet);
                                    canvas.FillColor = Color.FromRgba(Tsvet2.RedChannel, Tsvet2.GreenChannel, Tsvet2.BlueChannel, (byte)255);

                                    // Selected day: the two flags choose which part of the day the
                                    // bar covers. With flags 1 and 0, the bar runs from the left
                                    // edge to the end time, and only the end time is labelled.
                                    if(NewDenGrafikait.SmenaNachaloGal == 1 & NewDenGrafikait.SmenaOkonchanGal == 0 & i1 == 2)
                                    {
                                        var dt = NewDenGrafikait.SmenaOkonchan - NewDenGrafikait.SmenaOkonchan.Date;
                                        var dt1 = NewDenGrafikait.SmenaOkonchan - NewDenGrafikait.SmenaOkonchan.Date;
                                        canvas.FillRoundedRectangle(0, yNachalo, (int)Math.Ceiling(dt.TotalMinutes * koefMinuts2), visotaStroki, 6);

                                        canvas.FontColor = Colors.White;
                                        canvas.FontSize = 12;
                                        canvas.DrawString(NewDenGrafikait.SmenaOkonchan.ToString("t", myDTFI), (int)Math.Ceiling(dt1.TotalMinutes * koefMinuts2) - 40, visotaStroki + yNachalo - 15, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                                    }
                                    else if (NewDenGrafikait.SmenaNachaloGal == 0 & NewDenGrafikait.SmenaOkonchanGal == 1 & i1 == 2)
                                    {
                                        // With flags 0 and 1, the bar starts at the start time and
                                        // runs to midnight. A start at 22:00 gives x = ceil(1320 ×
                                        // 5/18) = 367 and a width of ceil(120 × 5/18) = 34.
                                        var dt = NewDenGrafikait.SmenaNachalo - NewDenGrafikait.SmenaNachalo.Date;
                                        var dt1 = NewDenGrafikait.SmenaNachalo.Date.AddDays(1) - NewDenGrafikait.SmenaNachalo;
                                        canvas.FillRoundedRectangle((int)Math.Ceiling(dt.TotalMinutes * koefMinuts2), yNachalo, (int)Math.Ceiling(dt1.TotalMinutes * koefMinuts2), visotaStroki, 6);

                                        canvas.FontColor = Colors.White;
                                        canvas.FontSize = 12;
                                        canvas.DrawString(NewDenGrafikait.SmenaNachalo.ToString("t", myDTFI), (int)Math.Ceiling(dt.TotalMinutes * koefMinuts2) - 40, visotaStroki + yNachalo - 15, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                                    }
                                    else if (NewDenGrafikait.SmenaNachaloGal == 0 & NewDenGrafikait.SmenaOkonchanGal == 0 & i1 == 2)
                                    {
                                        // With flags 0 and 0, the shift lies within the day. The
                                        // bar starts at the start time and its width is the
                                        // duration. Both start and end labels are drawn, and the
                                        // end label sits at start plus width.
                                        var dt = NewDenGrafikait.SmenaNachalo - NewDenGrafikait.SmenaNachalo.Date;
                                        var dt2 = NewDenGrafikait.SmenaOkonchan - NewDenGrafikait.SmenaNachalo;
                                        canvas.FillRoundedRectangle((int)Math.Ceiling(dt.TotalMinutes * koefMinuts2), yNachalo, (int)Math.Ceiling(dt2.TotalMinutes * koefMinuts2), visotaStroki, 6);

                                        canvas.FontColor = Colors.White;
                                        canvas.FontSize = 12;
                                        canvas.DrawString(NewDenGrafikait.SmenaNachalo.ToString("t", myDTFI), (int)Math.Ceiling(dt.TotalMinutes * koefMinuts2) - 40, visotaStroki + yNachalo - 15, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                                        canvas.FontColor = Colors.White;
                                        canvas.FontSize = 12;
                                        canvas.DrawString(NewDenGrafikait.SmenaOkonchan.ToString("t", myDTFI), (int)Math.Ceiling(dt2.TotalMinutes * koefMinuts2) + (int)Math.Ceiling(dt.TotalMinutes * koefMinuts2) - 40, visotaStroki + yNachalo - 15, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                                    }
                                    else if (NewDenGrafikait.SmenaNachaloGal == 1 & NewDenGrafikait.SmenaOkonchanGal == 1 & i1 == 2)
                                    {
                                        // With flags 1 and 1, the bar spans the whole day, 1440 ×
                                        // 5/18 = 400 pixels, with no time labels.
                                        canvas.FillRoundedRectangle(0, yNachalo, (int)Math.Ceiling(1440 * koefMinuts2), visotaStroki, 6);
                                    }

                                    // Next day: when its shift has SmenaNachaloGal equal to 1, a
                                    // bar is drawn from that shift's start time of day to the
                                    // right edge, labelled with the start time.
                                    if (NewDenGrafikait.SmenaNachaloGal == 1 & i1 == 3)
                                    {
                                        ColorByte Tsvet3 = new ColorByte(NewDenGrafikait.SmenaTsvet);
                                        canvas.FillColor = Color.FromRgba(Tsvet3.RedChannel, Tsvet3.GreenChannel, Tsvet3.BlueChannel, (byte)255);

                                        var dt = NewDenGrafikait.SmenaNachalo - NewDenGrafikait.SmenaNachalo.Date;
                                        var dt1 = NewDenGrafikait.SmenaNachalo.Date.AddDays(1) - NewDenGrafikait.SmenaNachalo;
                                        canvas.FillRoundedRectangle((int)Math.Ceiling(dt.TotalMinutes * koefMinuts2), yNachalo, (int)Math.Ceiling(dt1.TotalMinutes * koefMinuts2), visotaStroki, 6);

                                        canvas.FontColor = Colors.White;
                                        canvas.FontSize = 12;
                                        canvas.DrawString(NewDenGrafikait.SmenaNachalo.ToString("t", myDTFI), (int)Math.Ceiling(dt.TotalMinutes * koefMinuts2) - 40, visotaStroki + yNachalo - 15, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                                    }
                                }
                            }

                            // Advances the day for the next of the three iterations, whether or
                            // not the query returned data.
                            d1 = d1.AddDays(1);
                        }

                        
                        // Hour ticks along the top edge of the track, one for each hour from 0 to
                        // 24 at x = hour × 60 × 5/18, so hour 12 lands at 200.
                        for (int i1 = 0; i1 <= 24; i1++)
                        {
                            var dt = new Microsoft.Maui.Controls.Border();

                            switch (i1)
                            {
                                // Every fourth hour leaves the switch and falls through to the
                                // longer tick below it, 10 pixels high with a stroke of 2.
                                case 0:
                                    break;
                                case 4:
                                    break;
                                case 8:
                                    break;
                                case 12:
                                    break;
                                case 16:
                                    break;
                                case 20:
                                    break;
                                case 24:
                                    break;
                                default:

                                    // Other hours get a short tick, 5 pixels high with a stroke of
                                    // 1; continue skips the long tick.
                                    canvas.StrokeColor = Colors.White;
                                    canvas.StrokeSize = 1;
                                    canvas.DrawLine((int)(i1 * koefMinuts2 * 60), yNachalo, (int)(i1 * koefMinuts2 * 60), yNachalo + 5);
                                    continue;
                            }

                            canvas.StrokeColor = Colors.White;
                            canvas.StrokeSize = 2;
                            canvas.DrawLine((int)(i1 * koefMinuts2 * 60), yNachalo, (int)(i1 * koefMinuts2 * 60), yNachalo + 10);
                        }
                    }

                    // Only the time part is shown, so today's date serves merely as a base for
                    // adding hours.
                    DateTime NachaloDnia = DateTime.Now.Date;
                    // Header labels every four hours, from 00:00 to 24:00, about 66.67 pixels
                    // apart along y 0.
                    for (int j = 0; j <= 6; j++)
                    {
                        canvas.FontColor = Colors.White;
                        canvas.FontSize = 12;

                        canvas.FontSize = 12;

                        // The label shifts further left as j grows: 17 pixels for the first, 30
                        // for the middle ones and 43 for the last. This keeps the labels near the
                        // right edge inside the 400-pixel width.
                        if (j == 0)
                        {
                            canvas.DrawString(NachaloDnia.AddHours(j * 4).ToString("t", myDTFI), (int)(j * koefMinuts2 * 60 * 4) - 17, 0, 60, 14, HorizontalAlignment.Center, VerticalAlignment.Center);
                        }
                        else if (j == 6)
                        {
                            canvas.DrawString(NachaloDnia.AddHours(j * 4).ToString("t", myDTFI), (int)(j * koefMinuts2 * 60 * 4) - 13 - 13 - 17, 0, 60, 14, HorizontalAlignment.Center, VerticalAlignment.Center);
                        }
                        else
                        {
                            canvas.DrawString(NachaloDnia.AddHours(j * 4).ToString("t", myDTFI), (int)(j * koefMinuts2 * 60 * 4) - 13 - 17, 0, 60, 14, HorizontalAlignment.Center, VerticalAlignment.Center);
                        }
                    }


                    

                    //отображение текущего времени
                    TimeSpan Timeswame = DateTime.Now - DateTime.Parse("12:00 AM");
                    // The current-time marker appears only when the selected day is today. Its x
                    // is minutes since the parsed midnight times 5/18, minus 2. The line runs from
                    // just below the header to the bottom of the last track.
                    if (VremiaGrafik.Date == DateTime.Now.Date)
                    {
                        canvas.StrokeColor = Colors.Lime;
                        canvas.StrokeSize = 2;
                        canvas.DrawLine((int)Math.Ceiling(Timeswame.TotalMinutes * koefMinuts2) - 2, 30, (int)Math.Ceiling(Timeswame.TotalMinutes * koefMinuts2) - 2, yNachalo + visotaStroki);
                        
                        canvas.FontColor = Colors.Lime;
                        canvas.FontSize = 18;
                        // The current time is printed larger and in the marker's colour, centred
                        // under the marker.
                        canvas.DrawString(DateTime.Now.ToString("t", myDTFI), (int)Math.Ceiling(Timeswame.TotalMinutes * koefMinuts2) - 40, visotaStroki + yNachalo, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                    }

                    canvas.FontColor = Colors.White;
                    canvas.FontSize = 14;
                    // The selected date in the culture's long date pattern "D", placed below the
                    // last track.
                    canvas.DrawString(CalendarState.VremiaGrafik.ToString("D", myDTFI), 10, visotaStroki + yNachalo + 17, 360, 20, HorizontalAlignment.Left, VerticalAlignment.Center);
                }
            }
        }

    }
}
