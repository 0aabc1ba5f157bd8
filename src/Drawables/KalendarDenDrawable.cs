/*
 * Draws a one-day shift card on a MAUI canvas: a 24-hour strip with coloured bars for the parts of
 * the previous, shown and next day's shifts that fall on the shown day, hour ticks and labels, a
 * current-time marker, and a block of text lines. Every input is read at draw time from static
 * PlanData and AppGlobals fields and the theme preference, and nothing is kept between calls.
 * Layers are painted in a fixed order: the background first, then the bars, ticks, hour labels and
 * now-marker, and the collected text last, so each layer covers the one before. Horizontal
 * position is minutes since midnight multiplied by auf, so the whole day spans the card width. The
 * remaining-time and next-shift lines are added only when the shown date is today.
 */
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using AldeNor.Clases;
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace AldeNor.Drawables
{
    /// <summary>
    /// Holds no fields of its own, so every redraw reflects whatever PlanData, AppGlobals and
    /// Preferences hold at that moment.
    /// </summary>
    public class KalendarDenDrawable : IDrawable
    {
        /// <summary>
        /// Makes three passes over yesterday, the shown day and tomorrow relative to the shown
        /// date. The first pass draws bars and collects text, the second draws the scale and the
        /// now-marker, and the third adds countdown text for today. Each pass rebuilds its ShiftDay
        /// objects rather than sharing them.
        /// </summary>
        public async void Draw(ICanvas canvas, RectF dirtyRect)
        {
            // Despite its name, this is the device's current culture; it formats every date and
            // time shown on the card.
            CultureInfo ukrainianCulture = new CultureInfo(CultureInfo.CurrentCulture.Name);
            DateTimeFormatInfo ukrainianFormatInfo = ukrainianCulture.DateTimeFormat;
            // ru-RU is used only to parse the day.month.year literal in the comparisons below, so
            // the parse gives the same value whatever the device culture is.
            CultureInfo ruRussianCulture = new CultureInfo("ru-RU");
            DateTimeFormatInfo ruRussianFormatInfo = ruRussianCulture.DateTimeFormat;
            // VSD is the bar height and VO its top offset, so the strip runs from VO to VO+VSD;
            // time labels sit at VSD+VO-16, just inside the strip's lower edge.
            Single VSD = PlanData.VisotaStrokDenPD;
            Single VO = PlanData.VisotaOtstupaPD;
            // Becomes true once any "time until end of shift" line is written, and then suppresses
            // the next-shift search at the end.
            bool ObTol = false;

            DateTime DtBeg = PlanData.VremiaKalendar;
            // Starts one day before the shown date; the loop advances it by one day per pass, so i
            // = 1, 2, 3 cover the previous, shown and next day.
            DateTime DN = DtBeg.AddDays(-1);
            // Pixels per minute: 1440 minutes times auf comes to about 400, the background width.
            // For example, 08:00 is 480 minutes, and Ceiling(133.33) gives x = 134.
            double auf = 0.2777777777777778;
            // Collects lines from every pass; they are drawn once, as a single string, at the end
            // of Draw.
            StringBuilder StrPr = new StringBuilder();
            // The theme colour name comes from the "Tema" preference, with "RoyalBlue" used when
            // it is unset, and ColorByte splits it into channels.
            ColorByte Tvet = new ColorByte(Preferences.Default.Get("Tema", "RoyalBlue"));
            
            // The background goes first so that the bars, ticks and text drawn afterwards lie on
            // top of it.
            canvas.FillColor = Color.FromRgba(Tvet.RedChannel, Tvet.GreenChannel, Tvet.BlueChannel, (byte)255);
            canvas.FillRoundedRectangle(0,0, 400, 180,10);

            for (int i = 1; i <= 3; i++)
            {
                // With no selected employee, nothing is drawn or collected for any day, and DN is
                // not advanced.
                if (PlanData.SmencchikKalendar != null)
                {
                    // Data is shown when there is no logged-in author, when the account id is 0,
                    // when the record belongs to the author, or, for another user's record, when
                    // PoList is non-empty and DN lies within the VremiaKalendarPoNachalo..PoKonets
                    // window. The single & evaluates all its operands, so PoList is counted
                    // whenever that last group is reached.
                    if (AppGlobals.Autor == null || PlanData.SmencchikKalendar.UserAccountId == 0 || PlanData.SmencchikKalendar.UserAccountId == AppGlobals.Autor.Id || (PlanData.SmencchikKalendar.UserAccountId != AppGlobals.Autor.Id & AppGlobals.PoList.Count() != 0 & PlanData.VremiaKalendarPoNachalo <= DN & PlanData.VremiaKalendarPoKonets >= DN))
                    {
                        // ShiftDay is built from the day and the selected employee; all shift,
                        // transfer and holiday values below come from it.
                        ShiftDay Den = new ShiftDay(DN, PlanData.SmencchikKalendar);

                        // Exact DateTime equality holds on the middle pass because DN is DtBeg
                        // shifted by whole days and keeps its time of day.
                        if (DN == DtBeg)
                        {
                            canvas.FontSize = 14;
                            // HolidayType 1 turns the heading red; types 2 and 3 keep it white but
                            // still produce holiday text further down.
                            if (Den.HolidayType == 1)
                            {
                                canvas.FontColor = Colors.Red;
                            }
                            else
                            {
                                canvas.FontColor = Colors.White;
                            }
                            canvas.DrawString(DN.Date.ToString("D", ukrainianFormatInfo) + "   " + Den.DenTipNazvanie, 5, 70, 400, 18, HorizontalAlignment.Left, VerticalAlignment.Center);

                        }


                        // ZaprosNePustoi gates only the bars and the transfer and leave text; the
                        // holiday block below runs without it.
                        if (Den.ZaprosNePustoi)
                        {
                            // Bars are drawn only on days that have a shift and PerevodTip 0. Days
                            // with any other PerevodTip get only the text from the block below.
                            if (Den.Smena & Den.PerevodTip == 0)
                            {
                                ColorByte TvetSM = new ColorByte(Den.SmenaTsvet);
                                // On the previous day, only a shift with end flag 1 is drawn here,
                                // as a bar from the left edge to its end time. For example, an end
                                // at 07:30 is 450 minutes, which gives a width of Ceiling(125) =
                                // 125 px.
                                if (Den.SmenaOkonchanGal==1 & i==1)
                                {

                                    TimeSpan tso = Den.SmenaOkonchan - Den.SmenaOkonchan.Date;
                                    canvas.FillColor = Color.FromRgba(TvetSM.RedChannel, TvetSM.GreenChannel, TvetSM.BlueChannel, (byte)255);
                                    canvas.FillRoundedRectangle(0, VO, (int)Math.Ceiling(tso.TotalMinutes * auf), VSD, 6);
                                    canvas.FontColor = Colors.White;
                                    canvas.FontSize = 14;

                                    // The 80-px label box is shifted left by 40 px, so the time is
                                    // centred on the bar's right end.
                                    canvas.DrawString(Den.SmenaOkonchan.ToString("t", ukrainianFormatInfo),
                                        (int)Math.Ceiling(tso.TotalMinutes * auf)-40,
                                        (VSD + VO) - 16, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);

                                    StrPr.Append(Den.SmenaNazvanie + " до " + Den.SmenaOkonchan.ToString("t", ukrainianFormatInfo) + " Графика  " + Den.GrafikNazvanie + " " + Den.BrigadaNazvanie + "\n");
                                    // Transfer wording has three forms: if the end equals the
                                    // far-future literal, only a start ("с") is printed; if start
                                    // equals end, a single date ("на") is printed; otherwise a
                                    // range is printed. Each bar branch below repeats this choice
                                    // for its own shift.
                                    if (Den.PerevodOkonchan == DateTime.Parse("31.12.9999 23:59:59", ruRussianFormatInfo))
                                    {
                                        StrPr.Append("Перевод с "+Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) +"\n");

                                    } else if (Den.PerevodNachalo==Den.PerevodOkonchan)
                                    {
                                        StrPr.Append("Перевод на " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + "\n");
                                    }
                                    else
                                    {
                                        StrPr.Append("Перевод с " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo)+" до "+ Den.PerevodOkonchan.ToString("d", ukrainianFormatInfo) + "\n");
                                    }

                                }
                                // The fill colour set here is what the i == 2 branches paint with;
                                // the i == 3 branch sets it again itself.
                                ColorByte TvetPR = new ColorByte(Den.SmenaTsvet);
                                canvas.FillColor = Color.FromRgba(TvetPR.RedChannel, TvetPR.GreenChannel, TvetPR.BlueChannel, (byte)255);

                                
                                
                                // For the shown day, the two flags choose the bar shape. Start
                                // flag 1 makes the bar begin at the left edge, end flag 1 makes it
                                // run to the right edge, and with both at 0 the bar spans from
                                // start time to end time.
                                if (Den.SmenaNachaloGal == 1 & Den.SmenaOkonchanGal == 0 & i == 2 )
                                {
                                    TimeSpan tso = Den.SmenaOkonchan - Den.SmenaOkonchan.Date;
                                    // tso2 equals tso here, so the only label is centred on the
                                    // bar's right end, at the end time.
                                    TimeSpan tso2 = Den.SmenaOkonchan - Den.SmenaOkonchan.Date;
                                    
                                    canvas.FillRoundedRectangle(0, VO, (int)Math.Ceiling(tso.TotalMinutes * auf), VSD, 6);
                                    canvas.FontColor = Colors.White;
                                    canvas.FontSize = 14;
                                    canvas.DrawString(Den.SmenaOkonchan.ToString("t", ukrainianFormatInfo),
                                        (int)Math.Ceiling(tso2.TotalMinutes * auf) - 40,
                                        VSD + VO - 16, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                                    StrPr.Append(Den.SmenaNazvanie + " c " + Den.SmenaNachalo.ToString("t", ukrainianFormatInfo) + " до " + Den.SmenaOkonchan.ToString("t", ukrainianFormatInfo) + " Графика  " + Den.GrafikNazvanie + " " + Den.BrigadaNazvanie + "\n");
                                    
                                    if (Den.PerevodOkonchan == DateTime.Parse("31.12.9999 23:59:59", ruRussianFormatInfo))
                                    {
                                        StrPr.Append("Перевод с " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + "\n");

                                    }
                                    else if (Den.PerevodNachalo == Den.PerevodOkonchan)
                                    {
                                        StrPr.Append("Перевод на " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + "\n");
                                    }
                                    else
                                    {
                                        StrPr.Append("Перевод с " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + " до " + Den.PerevodOkonchan.ToString("d", ukrainianFormatInfo) + "\n");
                                    }
                                }
                                else if (Den.SmenaNachaloGal == 0 & Den.SmenaOkonchanGal == 1 & i == 2 )
                                {
                                    // The bar starts at the start time and is as wide as the
                                    // minutes left until midnight. For example, 22:00 gives x =
                                    // Ceiling(366.67) = 367 and a width of Ceiling(33.33) = 34,
                                    // which reaches the right edge.
                                    TimeSpan tso = Den.SmenaNachalo - Den.SmenaNachalo.Date;
                                    TimeSpan tso2 = Den.SmenaNachalo.Date.AddDays(1) - Den.SmenaNachalo;
                                    
                                    canvas.FillRoundedRectangle((int)Math.Ceiling(tso.TotalMinutes * auf), VO, (int)Math.Ceiling(tso2.TotalMinutes * auf), VSD, 6);
                                    canvas.FontColor = Colors.White;
                                    canvas.FontSize = 14;
                                    canvas.DrawString(Den.SmenaNachalo.ToString("t", ukrainianFormatInfo),
                                        (int)Math.Ceiling(tso.TotalMinutes * auf) - 40,
                                        VSD + VO - 16, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                                    StrPr.Append(Den.SmenaNazvanie + " c " + Den.SmenaNachalo.ToString("t", ukrainianFormatInfo) + " Графика  " + Den.GrafikNazvanie + " " + Den.BrigadaNazvanie + "\n");


                                    if (Den.PerevodOkonchan == DateTime.Parse("31.12.9999 23:59:59", ruRussianFormatInfo))
                                    {
                                        StrPr.Append("Перевод с " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + "\n");

                                    }
                                    else if (Den.PerevodNachalo == Den.PerevodOkonchan)
                                    {
                                        StrPr.Append("Перевод на " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + "\n");
                                    }
                                    else
                                    {
                                        StrPr.Append("Перевод с " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + " до " + Den.PerevodOkonchan.ToString("d", ukrainianFormatInfo) + "\n");
                                    }
                                }
                                else if (Den.SmenaNachaloGal == 0 & Den.SmenaOkonchanGal == 0 & i == 2)
                                {
                                    TimeSpan tso = Den.SmenaNachalo - Den.SmenaNachalo.Date;
                                    // tso2 is the shift length. For example, 08:00–20:00 gives x =
                                    // 134 and width = Ceiling(200) = 200, with labels centred at
                                    // 134 and 334.
                                    TimeSpan tso2 = Den.SmenaOkonchan - Den.SmenaNachalo;
                                    canvas.FillRoundedRectangle((int)Math.Ceiling(tso.TotalMinutes * auf), VO, (int)Math.Ceiling(tso2.TotalMinutes * auf), VSD, 6);
                                    canvas.FontColor = Colors.White;
                                    canvas.FontSize = 14;
                                    canvas.DrawString(Den.SmenaNachalo.ToString("t", ukrainianFormatInfo),
                                        (int)Math.Ceiling(tso.TotalMinutes * auf) - 40,
                                        VSD + VO - 16, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                                    canvas.FontColor = Colors.White;
                                    canvas.FontSize = 14;
                                    // The end label's x adds the two rounded values, so it matches
                                    // the bar's drawn right end rather than a separately rounded
                                    // end time.
                                    canvas.DrawString(Den.SmenaOkonchan.ToString("t", ukrainianFormatInfo),
                                        (int)Math.Ceiling(tso2.TotalMinutes * auf) + (int)Math.Ceiling(tso.TotalMinutes * auf) - 40,
                                        VSD + VO - 16, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                                    StrPr.Append(Den.SmenaNazvanie + " c " + Den.SmenaNachalo.ToString("t", ukrainianFormatInfo) + " до " + Den.SmenaOkonchan.ToString("t", ukrainianFormatInfo) + " Графика  " + Den.GrafikNazvanie + " " + Den.BrigadaNazvanie + "\n");

                                    if (Den.PerevodOkonchan == DateTime.Parse("31.12.9999 23:59:59", ruRussianFormatInfo))
                                    {
                                        StrPr.Append("Перевод с " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + "\n");

                                    }
                                    else if (Den.PerevodNachalo == Den.PerevodOkonchan)
                                    {
                                        StrPr.Append("Перевод на " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + "\n");
                                    }
                                    else
                                    {
                                        StrPr.Append("Перевод с " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + " до " + Den.PerevodOkonchan.ToString("d", ukrainianFormatInfo) + "\n");
                                    }

                                }
                                else if (Den.SmenaNachaloGal == 1 & Den.SmenaOkonchanGal == 1 & i == 2 )
                                {
                                    // A full-width bar without time labels; the text line names
                                    // the shift as covering the whole day.
                                    canvas.FillRoundedRectangle(0, VO, (int)Math.Ceiling(24 * 60f * auf), VSD, 6);
                                    StrPr.Append("Смена полные сутки Графика  " + Den.GrafikNazvanie + " " + Den.BrigadaNazvanie + "\n");

                                    if (Den.PerevodOkonchan == DateTime.Parse("31.12.9999 23:59:59", ruRussianFormatInfo))
                                    {
                                        StrPr.Append("Перевод с " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + "\n");

                                    }
                                    else if (Den.PerevodNachalo == Den.PerevodOkonchan)
                                    {
                                        StrPr.Append("Перевод на " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + "\n");
                                    }
                                    else
                                    {
                                        StrPr.Append("Перевод на " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + " до " + Den.PerevodOkonchan.ToString("d", ukrainianFormatInfo) + "\n");
                                    }
                                }

                                // For the next day, only a shift with start flag 1 is drawn, from
                                // its start time to the right edge, using the same geometry as the
                                // branch at 124.
                                if (Den.SmenaNachaloGal == 1 & i == 3 )
                                {
                                    TvetSM = new ColorByte(Den.SmenaTsvet);
                                    canvas.FillColor = Color.FromRgba(TvetSM.RedChannel, TvetSM.GreenChannel, TvetSM.BlueChannel, (byte)255);
                                    TimeSpan tso = Den.SmenaNachalo - Den.SmenaNachalo.Date;
                                    TimeSpan tso2 = Den.SmenaNachalo.Date.AddDays(1) - Den.SmenaNachalo;
                                    
                                    canvas.FillRoundedRectangle((int)Math.Ceiling(tso.TotalMinutes * auf), VO, (int)Math.Ceiling(tso2.TotalMinutes * auf), VSD, 6);
                                    canvas.FontColor = Colors.White;
                                    canvas.FontSize = 14;

                                    canvas.DrawString(Den.SmenaNachalo.ToString("t", ukrainianFormatInfo),
                                        (int)Math.Ceiling(tso.TotalMinutes * auf) - 40,
                                        VSD + VO - 16, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);
                                    StrPr.Append(Den.SmenaNazvanie + " с " + Den.SmenaNachalo.ToString("t", ukrainianFormatInfo) + " Графика  " + Den.GrafikNazvanie + " " + Den.BrigadaNazvanie + "\n");

                                    if (Den.PerevodOkonchan== DateTime.Parse("31.12.9999 23:59:59", ruRussianFormatInfo))
                                    {
                                        StrPr.Append("Перевод с " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + "\n");

                                    }
                                    else if (Den.PerevodNachalo == Den.PerevodOkonchan)
                                    {
                                        StrPr.Append("Перевод на " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + "\n");
                                    }
                                    else
                                    {
                                        StrPr.Append("Перевод с " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + " до " + Den.PerevodOkonchan.ToString("d", ukrainianFormatInfo) + "\n");
                                    }
                                }

                            }
                            // Time-off, vacation and sick-leave lines are written only for the
                            // shown day. They sit outside the Smena check, so they appear even
                            // when the day has no shift.
                            if (DN == DtBeg)
                            {
                                if (Den.PerevodTip == 1)
                                {
                                    // The wording follows the transfer forms above, except that
                                    // the range form prints its end date in the long "D" pattern
                                    // and joins it with "по".
                                    if (Den.PerevodOkonchan == DateTime.Parse("31.12.9999 23:59:59", ruRussianFormatInfo))
                                    {
                                        StrPr.Append("Отгул с " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + "\n");

                                    }
                                    else if (Den.PerevodNachalo == Den.PerevodOkonchan)
                                    {
                                        StrPr.Append("Отгул на " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + "\n");
                                    }
                                    else
                                    {
                                        StrPr.Append("Отгул с " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + " по " + Den.PerevodOkonchan.ToString("D", ukrainianFormatInfo) + "\n");
                                    }
                                }

                                if (Den.PerevodTip == 2)
                                {
                                    if (Den.PerevodOkonchan == DateTime.Parse("31.12.9999 23:59:59", ruRussianFormatInfo))
                                    {
                                        StrPr.Append("Отпуск с " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + "\n");

                                    }
                                    else if (Den.PerevodNachalo == Den.PerevodOkonchan)
                                    {
                                        StrPr.Append("Отпуск на " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + "\n");
                                    }
                                    else
                                    {
                                        StrPr.Append("Отпуск с " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + " по " + Den.PerevodOkonchan.ToString("D", ukrainianFormatInfo) + "\n");
                                    }
                                }
                                if (Den.PerevodTip == 3)
                                {
                                    if (Den.PerevodOkonchan == DateTime.Parse("31.12.9999 23:59:59", ruRussianFormatInfo))
                                    {
                                        StrPr.Append("Больничный с " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + "\n");

                                    }
                                    else if (Den.PerevodNachalo == Den.PerevodOkonchan)
                                    {
                                        StrPr.Append("Больничный на " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + "\n");
                                    }
                                    else
                                    {
                                        StrPr.Append("Больничный с " + Den.PerevodNachalo.ToString("d", ukrainianFormatInfo) + " по " + Den.PerevodOkonchan.ToString("D", ukrainianFormatInfo) + "\n");
                                    }
                                }
                            }
                        }
                        // Holiday text is written for HolidayType 1–3, and "today" and "tomorrow"
                        // are judged against the device clock, not the shown date.
                        if (Den.HolidayType == 1 || Den.HolidayType == 2 || Den.HolidayType == 3)
                        {
                            if (Den.DataDen == DateTime.Now.Date || Den.DataDen == DateTime.Now.AddDays(1).Date)
                            {
                                // The "today" line is written only on the middle pass. The
                                // "tomorrow" line accepts passes 2 and 3, so it appears whether
                                // the shown day is today (pass 3) or tomorrow (pass 2).
                                if (Den.DataDen == DateTime.Now.Date && i == 2)
                                {
                                    if (Den.PrazdnikOpisanie != null)
                                    {
                                        StrPr.Append("Сегодня " + Den.PrazdnikNazvanie + "\n" + Den.PrazdnikOpisanie + "\n");
                                    }
                                    else
                                    {
                                        StrPr.Append("Сегодня " + Den.PrazdnikNazvanie + "\n");
                                    }


                                }
                                if (Den.DataDen == DateTime.Now.AddDays(1).Date && (i == 2 || i == 3) )
                                {
                                    if (Den.PrazdnikOpisanie != null)
                                    {
                                        StrPr.Append("Завтра " + Den.PrazdnikNazvanie + "\n" + Den.PrazdnikOpisanie + "\n");
                                    }
                                    else
                                    {
                                        StrPr.Append("Завтра " + Den.PrazdnikNazvanie + "\n");
                                    }
                                }
                            }
                            else
                            {
                                // Holidays that are neither today nor tomorrow are listed only for
                                // the shown day, with no prefix.
                                if (i == 2)
                                {
                                    if (Den.PrazdnikOpisanie != null)
                                    {
                                        StrPr.Append(Den.PrazdnikNazvanie + "\n" + Den.PrazdnikOpisanie + "\n");
                                        
                                    }
                                    else
                                    {
                                        StrPr.Append(Den.PrazdnikNazvanie + "\n");
                                    }
                                }
                            }
                        }
                    }
                    DN = DN.AddDays(1);
                }
                
            }
            // Twenty-five ticks, one per hour, at x = i·auf·60 ≈ 16.67·i, so i = 24 lands at about
            // 400.
            for (var i=0; i <= 24; i++)
            {
                // Every fourth hour gets a tick 10 px long and 2 px thick; the other hours get 5
                // px and 1 px.
                if (i == 0 || i == 4 || i == 8 || i == 12 || i == 16 || i == 20 || i == 24)
                {
                    canvas.StrokeColor = Colors.White;
                    canvas.StrokeSize = 2;
                    canvas.DrawLine((int)(i * auf * 60),VO, (int)(i * auf * 60), VO+10);
                }
                else
                {
                    canvas.StrokeColor = Colors.White;
                    canvas.StrokeSize = 1;
                    canvas.DrawLine((int)(i * auf * 60), VO, (int)(i * auf * 60), VO+5 );
                }
            }
            // Label text is only today's midnight plus i·4 hours formatted as time, so i = 6 rolls
            // to the next midnight and prints the same time as the first label.
            DateTime DtBegT = DateTime.Now.Date;
            for (var i=0; i <= 6; i++)
            {
                canvas.FontColor = Colors.White;
                canvas.FontSize = 12;
                // Boxes are 60 px wide and shifted left by 17, 30 or 43 px. For example, i = 3
                // sits at 200 − 30 = 170. The last label is shifted most so that it stays near the
                // right edge.
                if (i==0) canvas.DrawString(DtBegT.AddHours(i * 4).ToString("t", ukrainianFormatInfo),
                    (int)(i * auf * 60*4) -17, 0, 60, 14, HorizontalAlignment.Center, VerticalAlignment.Center);
                else if (i == 6) canvas.DrawString(DtBegT.AddHours(i * 4).ToString("t", ukrainianFormatInfo),
                    (int)(i * auf * 60*4) - 13-13-17, 0, 60, 14, HorizontalAlignment.Center, VerticalAlignment.Center);
                else canvas.DrawString(DtBegT.AddHours(i * 4).ToString("t", ukrainianFormatInfo),
                    (int)(i * auf * 60*4) - 13-17, 0, 60, 14, HorizontalAlignment.Center, VerticalAlignment.Center);
            }
            // The current time of day; at 12:00 it gives 720 minutes and x = 200, and the marker
            // line is drawn 2 px left of that.
            TimeSpan min =DateTime.Now-DateTime.Now.Date;
            // The now-marker is drawn only when the shown date is today.
            if (PlanData.VremiaKalendar.Date == DateTime.Now.Date)
            {
                canvas.StrokeColor = Colors.Lime;
                canvas.StrokeSize = 2;
                canvas.DrawLine((int)Math.Ceiling(min.TotalMinutes * auf)-2, VO, (int)Math.Ceiling(min.TotalMinutes * auf) - 2, VO + VSD);
                canvas.FontColor = Colors.Lime;
                canvas.FontSize = 18;

                // The time label is placed just below the strip, at VSD+VO, in the same lime
                // colour as the line.
                canvas.DrawString(DateTime.Now.ToString("t", ukrainianFormatInfo),
                    (int)Math.Ceiling(min.TotalMinutes * auf) - 40,
                    VSD +VO, 80, 20, HorizontalAlignment.Center, VerticalAlignment.Center);

            }

            // This countdown block does not apply the account check used in the first pass; it
            // needs only today's date and a selected employee.
            if (PlanData.VremiaKalendar.Date == DateTime.Now.Date && PlanData.SmencchikKalendar != null)
            {
                DN = DateTime.Now.Date.AddDays(-1);
                for (var i = 1; i <= 3; i++)
                {
                    ShiftDay Den = new ShiftDay(DN, PlanData.SmencchikKalendar);
                    if (Den.ZaprosNePustoi)
                    {
                        if (Den.Smena & Den.PerevodTip == 0)
                        {

                            // Yesterday's shift ending today counts only if its end is later than
                            // now; the comparison puts the current time of day onto the end's
                            // date. For example, an end at 07:30 with the time now 05:00 gives "2
                            // ч. 30 м.".
                            if (Den.SmenaOkonchanGal == 1 & i == 1 && Den.SmenaOkonchan > Den.SmenaOkonchan.Date.Add(DateTime.Now.TimeOfDay))
                            {

                                TimeSpan ts = Den.SmenaOkonchan - Den.SmenaOkonchan.Date.Add(DateTime.Now.TimeOfDay);
                                // Only the Hours and Minutes components are printed, and any Days
                                // part of the span is not shown; with zero hours, only minutes are
                                // written.
                                if (ts.Hours != 0 )
                                {
                                    StrPr.Append("До конца смены " + ts.Hours.ToString() + " ч. " + ts.Minutes.ToString() + " м. \n");
                                }
                                else
                                {
                                    StrPr.Append("До конца смены " + ts.Minutes.ToString() + " м. \n");
                                }
                                ObTol = true;
                            }else if(Den.SmenaNachaloGal == 1 & Den.SmenaOkonchanGal == 0 & i == 2 && Den.SmenaOkonchan > Den.SmenaOkonchan.Date.Add(DateTime.Now.TimeOfDay))
                            {
                                TimeSpan ts = Den.SmenaOkonchan - Den.SmenaOkonchan.Date.Add(DateTime.Now.TimeOfDay);
                                if (ts.Hours != 0)
                                {
                                    StrPr.Append("До конца смены " + ts.Hours.ToString() + " ч. " + ts.Minutes.ToString() + " м. \n");
                                }
                                else
                                {
                                    StrPr.Append("До конца смены " + ts.Minutes.ToString() + " м. \n");
                                }
                                ObTol = true;
                            }
                            else if (Den.SmenaNachaloGal == 0 & Den.SmenaOkonchanGal == 1 & i == 2 &&  Den.SmenaNachalo < Den.SmenaNachalo.Date.Add(DateTime.Now.TimeOfDay))
                            {
                                TimeSpan ts = Den.SmenaOkonchan-Den.SmenaOkonchan.Date;
                                ts = ts.Add(DateTime.Now.Date.AddDays(1)-DateTime.Now);


                                if (ts.Hours != 0)
                                {
                                    StrPr.Append("До конца смены " + ts.Hours.ToString() + " ч. " + ts.Minutes.ToString() + " м. \n");
                                }
                                else
                                {
                                    StrPr.Append("До конца смены " + ts.Minutes.ToString() + " м. \n");
                                }
                                ObTol = true;
                            }else if (Den.SmenaNachaloGal == 0 & Den.SmenaOkonchanGal == 0 & i == 2 && Den.SmenaNachalo < Den.SmenaNachalo.Date.Add(DateTime.Now.TimeOfDay) && Den.SmenaOkonchan > Den.SmenaOkonchan.Date.Add(DateTime.Now.TimeOfDay))
                            {
                                TimeSpan ts = Den.SmenaOkonchan - Den.SmenaOkonchan.Date.Add(DateTime.Now.TimeOfDay);
                                if (ts.Hours != 0)
                                {
                                    StrPr.Append("До конца смены " + ts.Hours.ToString() + " ч. " + ts.Minutes.ToString() + " м. \n");
                                }
                                else
                                {
                                    StrPr.Append("До конца смены " + ts.Minutes.ToString() + " м. \n");
                                }
                                ObTol = true;
                            }
                            else if (Den.SmenaNachaloGal == 1 & Den.SmenaOkonchanGal == 1 & i == 2)
                            {
                                TimeSpan ts = Den.SmenaOkonchan - Den.SmenaOkonchan.Date;
                                ts = ts.Add(DateTime.Now.Date.AddDays(1) - DateTime.Now);
                                if (ts.Hours != 0)
                                {
                                    StrPr.Append("До конца смены " + ts.Hours.ToString() + " ч. " + ts.Minutes.ToString() + " м. \n");
                                }
                                else
                                {
                                    StrPr.Append("До конца смены " + ts.Minutes.ToString() + " м. \n");
                                }
                                ObTol = true;
                            }
                            
                            // Tomorrow's entry with start flag 1 counts once its start time of day
                            // has passed now, and uses the same end-plus-rest-of-today formula.
                            if (Den.SmenaNachaloGal == 1 && Den.SmenaNachalo < Den.SmenaNachalo.Date.Add(DateTime.Now.TimeOfDay) && i==3)
                            {
                                TimeSpan ts = Den.SmenaOkonchan - Den.SmenaOkonchan.Date;
                                ts = ts.Add(DateTime.Now.Date.AddDays(1) - DateTime.Now);

                                if (ts.Hours != 0)
                                {
                                    StrPr.Append("До конца смены " + ts.Hours.ToString() + " ч. " + ts.Minutes.ToString() + " м. \n");
                                }
                                else
                                {
                                    StrPr.Append("До конца смены " + ts.Minutes.ToString() + " м. \n");
                                }
                                ObTol = true;
                            }
                        }
                    }
                    DN = DN.AddDays(1);
                }

                    

                // Runs only when no remaining-time line was written, and looks ahead for the next
                // shift to start.
                if (!ObTol)
                {
                    
                    DN = DateTime.Now.Date;
                    Int32 Dni = 1;
                    bool Pusta = false;
                    ShiftDay Den = new ShiftDay(DN, PlanData.SmencchikKalendar);
                    // Checks up to seven days starting today and stops at the first day that has a
                    // shift and PerevodTip 0. After the break, DN is that day's midnight and Den
                    // holds that day.
                    for (var i = 1; i <= 7; i++)
                    {
                        Den = new ShiftDay(DN, PlanData.SmencchikKalendar);

                        if (Den.ZaprosNePustoi)
                        {
                            if (Den.Smena & Den.PerevodTip == 0)
                            {
                                // Today's shift is skipped when it ends today (end flag 0) and its
                                // end time has already passed.
                                if (DN.Date == DateTime.Now.Date && Den.SmenaOkonchanGal == 0 && Den.SmenaOkonchan <= Den.SmenaOkonchan.Date.Add(DateTime.Now.TimeOfDay))
                                {
                                    Pusta = false;
                                    DN = DN.AddDays(1);
                                    Dni++;
                                    continue;
                                }
                                Pusta = true;
                                break;
                            }
                        }
                        DN = DN.AddDays(1);
                        Dni++;
                    }
                    // Pusta is true only when the loop broke on a matching day.
                    if (Pusta)
                    {
                        if (Den.Smena & Den.PerevodTip == 0)
                        {
                            // With start flag 1 the shift begins on the evening before DN, so the
                            // time from its start to midnight is subtracted. For example, from Mon
                            // 10:00 to Wed 00:00 is 1 d 14 h; with a start at 22:00 the day
                            // before, subtracting 2 h gives "1 сут. 12 ч. 0 м.".
                            if (Den.SmenaNachaloGal == 1)
                            {
                                
                                TimeSpan ts = DN - DateTime.Now;
                                TimeSpan ts2 = Den.SmenaNachalo.Date.AddDays(1) - Den.SmenaNachalo;
                                ts = ts.Subtract(ts2);
                                // The Days, Hours and Minutes components are printed, and any
                                // component that is zero at the front is left out.
                                if (ts.Days != 0)
                                {
                                    StrPr.Append("До начала смены " + ts.Days.ToString() + " сут. " + ts.Hours.ToString() + " ч. " + ts.Minutes.ToString() + " м. \n");
                                }
                                else if (ts.Hours != 0)
                                {
                                    StrPr.Append("До начала смены " + ts.Hours.ToString() + " ч. " + ts.Minutes.ToString() + " м. \n");
                                }
                                else
                                {
                                    StrPr.Append("До начала смены " + ts.Minutes.ToString() + " м. \n");
                                }
                            }
                            else if (Den.SmenaNachaloGal == 0)
                            {
                                // The start's time of day is added to the span from now to DN's
                                // midnight. For example, at 10:00 with today's start at 14:00: −10
                                // h + 14 h = 4 h.
                                TimeSpan ts = DN-DateTime.Now;
                                TimeSpan ts2 = Den.SmenaNachalo - Den.SmenaNachalo.Date;
                                ts = ts.Add(ts2);
                                if (ts.Days != 0)
                                {
                                    StrPr.Append("До начала смены " + ts.Days.ToString() + " сут. " + ts.Hours.ToString() + " ч. " + ts.Minutes.ToString() + " м. \n");
                                }
                                else if (ts.Hours != 0)
                                {
                                    StrPr.Append("До начала смены " + ts.Hours.ToString() + " ч. " + ts.Minutes.ToString() + " м. \n");
                                }
                                else
                                {
                                    StrPr.Append("До начала смены " + ts.Minutes.ToString() + " м. \n");
                                }
                            }
                        }

                    }
                    else
                    {
                        // Written when no day in the seven checked has a shift without a transfer.
                        StrPr.Append("До начала смены больше недели \n");
                    }
                    
                }
                


            }

            // The collected lines are drawn last, top-aligned in a 400×70 box starting at y = 88,
            // below the date heading at y = 70.
            canvas.FontColor = Colors.White;
            canvas.FontSize = 10;
            canvas.DrawString(StrPr.ToString(), 5, 88, 400, 70, HorizontalAlignment.Left, VerticalAlignment.Top);
        }
    }
}
