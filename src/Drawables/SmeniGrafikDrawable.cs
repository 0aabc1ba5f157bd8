/*
 * Paints a 24-hour timeline for each shift definition in PlanData.SmMassivGrafik: a coloured bar
 * from start to end time, the times as labels at the bar ends, the shift name and an hour scale.
 * Times of day every four hours run along the top. The 400 px width stands for 1440 minutes. Start
 * and end strings are parsed with ru-RU rules and shown in the current culture's short time
 * format. The NachaloGal and KonetsGal flags of each shift choose one segment, two segments
 * meeting the edges, or the full width.
 */
using System;
using System;
using Color = Microsoft.Maui.Graphics.Color;
using Colors = Microsoft.Maui.Graphics.Colors;
using Microsoft.Maui.Graphics;
using System.ComponentModel.Design;
using Rect = Microsoft.Maui.Graphics.Rect;
using Size = Microsoft.Maui.Graphics.Size;
using Font = Microsoft.Maui.Graphics.Font;



namespace AldeNor.Drawables
{
    public class SmeniGrafikDrawable : IDrawable
    {


        /// <summary>
        /// Formatting rules of the current culture, taken once at construction and used for every
        /// displayed time.
        /// </summary>
        private System.Globalization.DateTimeFormatInfo myDTFI = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name).DateTimeFormat;
        private System.Globalization.DateTimeFormatInfo my_en_US = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
        /// <summary>
        /// Parsing culture for the Nachalo and Konets strings, so they must be in a form ru-RU
        /// accepts.
        /// </summary>
        private System.Globalization.DateTimeFormatInfo my_ru_Ru = new System.Globalization.CultureInfo("ru-RU").DateTimeFormat;

        private int VisotaStrokGrafik = PlanData.VisotaStrokGrafikPD;
        /// <summary>
        /// Top of the current row; it is recomputed for each shift at the start of the loop.
        /// </summary>
        private int VisotaOtstupa = 15;

        public async void Draw(ICanvas canvas, RectF dirtyRect)
        {
            // Pixels per minute, about 0.278: 08:00 is 480 minutes, which maps to 133.3 and, after
            // Math.Ceiling, to x = 134.
            double KoefVremia = 400.0 / 1440; // ширина графика 400 на 1440 минут суток
            // Without shift definitions nothing is painted.
            if (PlanData.SmMassivGrafik == null) { return; }

            Clases.ColorByte CB1 = new Clases.ColorByte(Preferences.Get("Tema", "RoyalBlue"));
            canvas.FillColor = Color.FromRgba(CB1.RedChannel, CB1.GreenChannel, CB1.BlueChannel, (byte)255); //цвет заливки
            // Background height is one header plus one line per shift, each line with 3 px added.
            canvas.FillRoundedRectangle(0, 0, 400, ((PlanData.SmMassivGrafik.GetLength(0) + 1) * (VisotaStrokGrafik + 3) + 3), 10);

            for (int n = 0; n < PlanData.SmMassivGrafik.GetLength(0); n++)
            {
                // Rows are row height plus 5 apart, below a 15 px band for the top labels; with
                // row height 20, row 2 starts at 65.
                VisotaOtstupa = (VisotaStrokGrafik + 5) * n + 15;
                if (PlanData.SmMassivGrafik[n, 0] != null)
                {
                    // KonetsGal 1 with NachaloGal 0 splits the bar in two, from the left edge to
                    // the end time and from the start time to the right edge, as for a shift that
                    // crosses midnight.
                    if (PlanData.SmMassivGrafik[n, 0].KonetsGal == 1 & PlanData.SmMassivGrafik[n, 0].NachaloGal == 0)
                    {
                        // Time of day is the parsed value minus its date, so only hours and
                        // minutes count; a string that does not parse throws FormatException.
                        TimeSpan Konets = DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Konets, my_ru_Ru) - DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Konets, my_ru_Ru).Date;
                        //1 
                        Clases.ColorByte CB = new Clases.ColorByte(PlanData.SmMassivGrafik[n, 0].Tsvet);
                        canvas.FillColor = Color.FromRgba(CB.RedChannel, CB.GreenChannel, CB.BlueChannel, (byte)255); //цвет заливки
                        canvas.FillRoundedRectangle(0, VisotaOtstupa, (int)Math.Ceiling(Konets.TotalMinutes * KoefVremia), VisotaStrokGrafik, 6);
                        canvas.FontColor = Colors.White;
                        canvas.FontSize = 14;
                        // Each time label sits in an 80 px box centred on the bar end, 16 px above
                        // the bar's bottom edge; for an end at x 134 the box spans 94 to 174.
                        canvas.DrawString(DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Konets, my_ru_Ru).ToString("t", myDTFI), (int)Math.Ceiling(Konets.TotalMinutes * KoefVremia) - 40, VisotaStrokGrafik + VisotaOtstupa - 16, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);

                        //2
                        Clases.ColorByte CB2 = new Clases.ColorByte(PlanData.SmMassivGrafik[n, 0].Tsvet);
                        canvas.FillColor = Color.FromRgba(CB2.RedChannel, CB2.GreenChannel, CB2.BlueChannel, (byte)255); //цвет заливки
                        TimeSpan Nachalo = DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Nachalo, my_ru_Ru) - DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Nachalo, my_ru_Ru).Date;
                        // Konets1 spans from that midnight to the next, 1440 minutes, so this
                        // segment ends at x 400.
                        TimeSpan Konets1 = DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Nachalo, my_ru_Ru).Date.AddDays(1) - DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Nachalo, my_ru_Ru).Date;
                        canvas.FillRoundedRectangle((int)Math.Ceiling(Nachalo.TotalMinutes * KoefVremia), VisotaOtstupa, (int)Math.Ceiling(Konets1.TotalMinutes * KoefVremia) - (int)Math.Ceiling(Nachalo.TotalMinutes * KoefVremia), VisotaStrokGrafik, 6);
                        canvas.FontColor = Colors.White;
                        canvas.FontSize = 14;
                        canvas.DrawString(DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Nachalo, my_ru_Ru).ToString("t", myDTFI), (int)Math.Ceiling(Nachalo.TotalMinutes * KoefVremia) - 40, VisotaStrokGrafik + VisotaOtstupa - 16, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);



                    }
                    // With both flags 0, one bar runs from start to end on the same day; its width
                    // is the end pixel minus the start pixel.
                    if (PlanData.SmMassivGrafik[n, 0].KonetsGal == 0 & PlanData.SmMassivGrafik[n, 0].NachaloGal == 0)
                    {
                        TimeSpan Nachalo = DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Nachalo, my_ru_Ru) - DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Nachalo, my_ru_Ru).Date;
                        TimeSpan Konets = DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Konets, my_ru_Ru) - DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Konets, my_ru_Ru).Date;
                        //1
                        Clases.ColorByte CB = new Clases.ColorByte(PlanData.SmMassivGrafik[n, 0].Tsvet);
                        canvas.FillColor = Color.FromRgba(CB.RedChannel, CB.GreenChannel, CB.BlueChannel, (byte)255); //цвет заливки
                        canvas.FillRoundedRectangle((int)Math.Ceiling(Nachalo.TotalMinutes * KoefVremia), VisotaOtstupa, (int)Math.Ceiling(Konets.TotalMinutes * KoefVremia) - (int)Math.Ceiling(Nachalo.TotalMinutes * KoefVremia), VisotaStrokGrafik, 6);
                        canvas.FontColor = Colors.White;
                        canvas.FontSize = 14;
                        canvas.DrawString(DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Nachalo, my_ru_Ru).ToString("t", myDTFI), (int)Math.Ceiling(Nachalo.TotalMinutes * KoefVremia) - 40, VisotaStrokGrafik + VisotaOtstupa - 16, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                        // 2

                        canvas.FontColor = Colors.White;
                        canvas.FontSize = 14;
                        // The end label follows the same placement rule as the start label, using
                        // the end's pixel position.
                        canvas.DrawString(DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Konets, my_ru_Ru).ToString("t", myDTFI), (int)Math.Ceiling(Konets.TotalMinutes * KoefVremia) - 40, VisotaStrokGrafik + VisotaOtstupa - 16, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);

                    }
                    // NachaloGal 1 with KonetsGal 0 is drawn exactly like the first case: two
                    // segments meeting the edges.
                    if (PlanData.SmMassivGrafik[n, 0].KonetsGal == 0 & PlanData.SmMassivGrafik[n, 0].NachaloGal == 1)
                    {
                        TimeSpan Konets = DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Konets, my_ru_Ru) - DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Konets, my_ru_Ru).Date;
                        //1
                        Clases.ColorByte CB = new Clases.ColorByte(PlanData.SmMassivGrafik[n, 0].Tsvet);
                        canvas.FillColor = Color.FromRgba(CB.RedChannel, CB.GreenChannel, CB.BlueChannel, (byte)255); //цвет заливки
                        canvas.FillRoundedRectangle(0, VisotaOtstupa, (int)Math.Ceiling(Konets.TotalMinutes * KoefVremia), VisotaStrokGrafik, 6);
                        canvas.FontColor = Colors.White;
                        canvas.FontSize = 14;
                        canvas.DrawString(DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Konets, my_ru_Ru).ToString("t", myDTFI), (int)Math.Ceiling(Konets.TotalMinutes * KoefVremia) - 40, VisotaStrokGrafik + VisotaOtstupa - 16, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);

                        //2 
                        Clases.ColorByte CB2 = new Clases.ColorByte(PlanData.SmMassivGrafik[n, 0].Tsvet);
                        canvas.FillColor = Color.FromRgba(CB2.RedChannel, CB2.GreenChannel, CB2.BlueChannel, (byte)255); //цвет заливки
                        TimeSpan Nachalo = DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Nachalo, my_ru_Ru) - DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Nachalo, my_ru_Ru).Date;
                        TimeSpan Konets1 = DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Nachalo, my_ru_Ru).Date.AddDays(1) - DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Nachalo, my_ru_Ru).Date;
                        canvas.FillRoundedRectangle((int)Math.Ceiling(Nachalo.TotalMinutes * KoefVremia), VisotaOtstupa, (int)Math.Ceiling(Konets1.TotalMinutes * KoefVremia) - (int)Math.Ceiling(Nachalo.TotalMinutes * KoefVremia), VisotaStrokGrafik, 6);
                        canvas.FontColor = Colors.White;
                        canvas.FontSize = 14;
                        canvas.DrawString(DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Nachalo, my_ru_Ru).ToString("t", myDTFI), (int)Math.Ceiling(Nachalo.TotalMinutes * KoefVremia) - 40, VisotaStrokGrafik + VisotaOtstupa - 16, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);

                    }
                    // With both flags 1 the bar fills the whole 400 px row, and only the labels
                    // mark the start and end times.
                    if (PlanData.SmMassivGrafik[n, 0].KonetsGal == 1 & PlanData.SmMassivGrafik[n, 0].NachaloGal == 1)

                    {
                        TimeSpan Nachalo = DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Nachalo, my_ru_Ru) - DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Nachalo, my_ru_Ru).Date;
                        TimeSpan Konets = DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Konets, my_ru_Ru) - DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Konets, my_ru_Ru).Date;
                        Clases.ColorByte CB = new Clases.ColorByte(PlanData.SmMassivGrafik[n, 0].Tsvet);
                        canvas.FillColor = Color.FromRgba(CB.RedChannel, CB.GreenChannel, CB.BlueChannel, (byte)255); //цвет заливки
                        canvas.FillRoundedRectangle(0, VisotaOtstupa, 400, VisotaStrokGrafik, 6);
                        canvas.FontColor = Colors.White;
                        canvas.FontSize = 14;
                        canvas.DrawString(DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Nachalo, my_ru_Ru).ToString("t", myDTFI), (int)Math.Ceiling(Nachalo.TotalMinutes * KoefVremia) - 40, VisotaStrokGrafik + VisotaOtstupa - 16, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                        canvas.FontColor = Colors.White;
                        canvas.FontSize = 14;
                        canvas.DrawString(DateTime.Parse(PlanData.SmMassivGrafik[n, 0].Konets, my_ru_Ru).ToString("t", myDTFI), (int)Math.Ceiling(Konets.TotalMinutes * KoefVremia) - 40, VisotaStrokGrafik + VisotaOtstupa - 16, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                    }

                    canvas.FontColor = Colors.White;
                    canvas.FontSize = 14;
                    // The name is drawn after the bars, so it lies on top of them, 6 px in from
                    // the left; with any other flag combination no bar is drawn, but the name
                    // still is.
                    canvas.DrawString(PlanData.SmMassivGrafik[n, 0].Nazvanie, 6, VisotaOtstupa + 8, 150, 20, HorizontalAlignment.Left, VerticalAlignment.Center);
                }
                // The hour scale is drawn for every row, even where the shift entry is null, and
                // on top of the bars; ticks fall at k*KoefVremia*60, about 16.7 px per hour.
                for (int k = 0; k <= 24; k++) // сначала отображаем шкалу
                {
                    Border border = new Border();
                    switch (k)
                    {
                        // Every fourth hour (0, 4, ... 24) gets a longer, thicker tick: 10 px high
                        // and 2 px wide instead of 5 px and 1 px.
                        case 0:
                        case 4:
                        case 8:
                        case 12:
                        case 16:
                        case 20:
                        case 24:
                            canvas.StrokeColor = Colors.White;
                            canvas.StrokeSize = 2;
                            canvas.DrawLine((int)(k * KoefVremia * 60), VisotaOtstupa, (int)(k * KoefVremia * 60), VisotaOtstupa + 10);
                            break;
                        default:
                            canvas.StrokeColor = Colors.White;
                            canvas.StrokeSize = 1;
                            canvas.DrawLine((int)(k * KoefVremia * 60), VisotaOtstupa, (int)(k * KoefVremia * 60), VisotaOtstupa + 5);
                            break;
                    }
                }
            }






            DateTime NowTime = DateTime.Now;
            // Today's midnight plus 0, 4, ... 24 hours serves only to produce formatted times; the
            // date itself is never shown.
            DateTime TimeDay = NowTime.Date; // определили сколько времени 
            // Labels are 60 px boxes whose offsets keep the outer ones inside the chart. At k=0
            // the box spans -17 to 43, with text centred at 13. Middle labels sit centred on their
            // tick, for example k=3 at about 200. At k=6 the box starts at about 357, so its
            // centre 387 stays left of the 400 edge.
            for (int k = 0; k <= 6; k++)
            {
                canvas.FontColor = Colors.White;
                canvas.FontSize = 12;

                canvas.FontSize = 12;
                if (k == 0)
                {
                    canvas.DrawString(TimeDay.AddHours(k * 4).ToString("t", myDTFI), (int)(k * KoefVremia * 60 * 4) - 17, 0, 60, 14, HorizontalAlignment.Center, VerticalAlignment.Center);
                }
                else if (k == 6)
                {
                    canvas.DrawString(TimeDay.AddHours(k * 4).ToString("t", myDTFI), (int)(k * KoefVremia * 60 * 4) - 13 - 13 - 17, 0, 60, 14, HorizontalAlignment.Center, VerticalAlignment.Center);
                }
                else
                {
                    canvas.DrawString(TimeDay.AddHours(k * 4).ToString("t", myDTFI), (int)(k * KoefVremia * 60 * 4) - 13 - 17, 0, 60, 14, HorizontalAlignment.Center, VerticalAlignment.Center);
                }
            }
        }
    }
}
