/*
 * Draws the shift template PlanData.ShablonShablon as a table with one row per brigade and one
 * column per day. Each cell shows its number on a fill coloured by that value, and the cell at
 * PlanData.ShablonX, ShablonY gets a lime outline. The flat Massiv is first unpacked into the
 * TriGada grid. Then a header row of day numbers is drawn, followed by each brigade row with its
 * label and cells. Columns shrink when the template has nine or more days, and nothing is drawn
 * while ShablonShablon is null.
 */
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using AldeNor.Clases;
using System.Globalization;

namespace AldeNor.Drawables
{
    class ShablonDrawable : IDrawable
    {
        DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
        DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
        DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;
        /// <summary>
        /// Row height; the brigade label column is three rows wide (111 units), and each row
        /// advances by 40, the height plus a 3-unit gap.
        /// </summary>
        int VisotaStrokGrafik = 37;
        /// <summary>
        /// Day-by-brigade values, rebuilt from Massiv on each Draw; the first index is the
        /// zero-based day and the second the zero-based brigade.
        /// </summary>
        int[,] TriGada;
        public async void Draw(ICanvas canvas, RectF dirtyRect)
        {
            // Returning here leaves the canvas empty, without even the background panel.
            if (PlanData.ShablonShablon == null) { return; }
            ColorByte cviet6 = new ColorByte(Preferences.Default.Get("Tema", "RoyalBlue"));
            canvas.FillColor = Color.FromRgba(cviet6.RedChannel, cviet6.GreenChannel, cviet6.BlueChannel, (byte)255);
            // A height of 7 * 40 + 3 = 283 holds the header row plus six brigade rows at the fixed
            // width of 400.
            canvas.FillRoundedRectangle(0, 0, 400, 7 * ((VisotaStrokGrafik + 3) * 1) + 3, 10);


            // Massiv is read day-major, so entry i * KBrigad + ii belongs to day i and brigade ii;
            // with KBrigad 2, entries 0, 1, 1, 2 give day 1 the values 0 and 1 and day 2 the
            // values 1 and 2. Each entry goes through ToString and Convert.ToInt16, so Massiv
            // needs at least DayCount * KBrigad numeric entries, or the indexing or conversion
            // throws.
            TriGada = new int[PlanData.ShablonShablon.DayCount, PlanData.ShablonShablon.KBrigad];
            int ind = 0;
            for (int i = 0; i < PlanData.ShablonShablon.DayCount; i++)
            {
                for (int ii = 0; ii < PlanData.ShablonShablon.KBrigad; ii++)
                {
                    TriGada[i, ii] = Convert.ToInt16(PlanData.ShablonShablon.Massiv[ind].ToString());
                    ind++;
                }
            }

            int SirinaTriGada;
            // Nine or more days share the 292 units right of the labels, less a gap per cell: 14
            // days give 292 / 14 = 20 by integer division, minus 3, so 17 per cell. Fewer days use
            // a fixed 26.
            if (PlanData.ShablonShablon.DayCount >= 9)
            {
                SirinaTriGada = (400 - this.VisotaStrokGrafik * 3 + 3) / PlanData.ShablonShablon.DayCount - 3;
            }
            else
            {
                SirinaTriGada = 26;
            }

            int iii = 0;
            // i = 0 is the label cell and i = 1 to DayCount are the day numbers, each column
            // starting at 114 + (i - 1) * (SirinaTriGada + 2).
            for (int i = 0; i <= PlanData.ShablonShablon.DayCount; i++)
            {
                if (i == 0)
                {

                    canvas.FontColor = Colors.White;//цвет текста
                    canvas.FontSize = 12;//размер шрифта

                    // The label depends on ShiftKindId: 1 or 2 gives Сутки and 3 gives Недели; any
                    // other kind leaves the label cell empty.
                    if (PlanData.ShablonShablon.ShiftKindId == 1 || PlanData.ShablonShablon.ShiftKindId == 2)
                    {
                        canvas.DrawString("Сутки", 0, 3, this.VisotaStrokGrafik * 3, this.VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center, TextFlow.ClipBounds, 0);
                    }
                    if (PlanData.ShablonShablon.ShiftKindId == 3)
                    {
                        canvas.DrawString("Недели", 0, 3, this.VisotaStrokGrafik * 3, this.VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center, TextFlow.ClipBounds, 0);
                    }
                }
                else
                {

                    canvas.FontColor = Colors.White;//цвет текста
                    canvas.FontSize = 12;//размер шрифта
                    canvas.DrawString(i.ToString(), (this.VisotaStrokGrafik * 3) + 3 + ((i - 1) * (SirinaTriGada + 2)), 3, SirinaTriGada, this.VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center, TextFlow.ClipBounds, 0);
                }
            }

            // Brigades are numbered from 1, so row ii sits at ii * 40 + 3, directly below the
            // header row at 3.
            for (int ii = 1; ii <= PlanData.ShablonShablon.KBrigad; ii++)
            {
                for (int i = 0; i <= PlanData.ShablonShablon.DayCount; i++)
                {
                    // Converts the 1-based column i to the zero-based day index used by TriGada.
                    iii = i - 1;
                    if (i == 0)
                    {

                        canvas.FontColor = Colors.White;//цвет текста
                        canvas.FontSize = (float)14;//размер шрифта
                        canvas.DrawString("Бригада " + ii.ToString(), 0, (ii * (VisotaStrokGrafik + 3)) + 3, this.VisotaStrokGrafik * 3, this.VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center, TextFlow.ClipBounds, 0);
                    }
                    else
                    {

                        // Values 0 to 4 each get a fill from the named colours black, blue, green,
                        // orange or red plus the digit in white; any other value leaves the cell
                        // unfilled and unlabelled, though the selection outline can still appear.
                        if (TriGada[iii, ii - 1] == 0)
                        {
                            ColorByte cviet7 = new ColorByte("black");
                            canvas.FillColor = Color.FromRgba(cviet7.RedChannel, cviet7.GreenChannel, cviet7.BlueChannel, (byte)255);
                            canvas.FillRoundedRectangle((this.VisotaStrokGrafik * 3) + 3 + ((i - 1) * (SirinaTriGada + 2)), (ii * (VisotaStrokGrafik + 3)) + 3, SirinaTriGada, this.VisotaStrokGrafik, 3);
                            canvas.FontColor = Colors.White;//цвет текста
                            canvas.FontSize = (float)10;//размер шрифта
                            canvas.DrawString("0", (this.VisotaStrokGrafik * 3) + 3 + ((i - 1) * (SirinaTriGada + 2)), (ii * (VisotaStrokGrafik + 3)) + 3, SirinaTriGada, this.VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center, TextFlow.ClipBounds, 0);
                        }
                        else if (TriGada[iii, ii - 1] == 1)
                        {
                            ColorByte cviet8 = new ColorByte("blue");
                            canvas.FillColor = Color.FromRgba(cviet8.RedChannel, cviet8.GreenChannel, cviet8.BlueChannel, (byte)255);
                            canvas.FillRoundedRectangle((this.VisotaStrokGrafik * 3) + 3 + ((i - 1) * (SirinaTriGada + 2)), (ii * (VisotaStrokGrafik + 3)) + 3, SirinaTriGada, this.VisotaStrokGrafik, 3);
                            canvas.FontColor = Colors.White;//цвет текста
                            canvas.FontSize = (float)10;//размер шрифта
                            canvas.DrawString("1", (this.VisotaStrokGrafik * 3) + 3 + ((i - 1) * (SirinaTriGada + 2)), (ii * (VisotaStrokGrafik + 3)) + 3, SirinaTriGada, this.VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center, TextFlow.ClipBounds, 0);
                        }
                        else if (TriGada[iii, ii - 1] == 2)
                        {
                            ColorByte cviet9 = new ColorByte("green");
                            canvas.FillColor = Color.FromRgba(cviet9.RedChannel, cviet9.GreenChannel, cviet9.BlueChannel, (byte)255);
                            canvas.FillRoundedRectangle((this.VisotaStrokGrafik * 3) + 3 + ((i - 1) * (SirinaTriGada + 2)), (ii * (VisotaStrokGrafik + 3)) + 3, SirinaTriGada, this.VisotaStrokGrafik, 3);
                            canvas.FontColor = Colors.White;//цвет текста
                            canvas.FontSize = (float)10;//размер шрифта
                            canvas.DrawString("2", (this.VisotaStrokGrafik * 3) + 3 + ((i - 1) * (SirinaTriGada + 2)), (ii * (VisotaStrokGrafik + 3)) + 3, SirinaTriGada, this.VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center, TextFlow.ClipBounds, 0);
                        }
                        else if (TriGada[iii, ii - 1] == 3)
                        {
                            ColorByte cviet10 = new ColorByte("orange");
                            canvas.FillColor = Color.FromRgba(cviet10.RedChannel, cviet10.GreenChannel, cviet10.BlueChannel, (byte)255);
                            canvas.FillRoundedRectangle((this.VisotaStrokGrafik * 3) + 3 + ((i - 1) * (SirinaTriGada + 2)), (ii * (VisotaStrokGrafik + 3)) + 3, SirinaTriGada, this.VisotaStrokGrafik, 3);
                            canvas.FontColor = Colors.White;//цвет текста
                            canvas.FontSize = (float)10;//размер шрифта
                            canvas.DrawString("3", (this.VisotaStrokGrafik * 3) + 3 + ((i - 1) * (SirinaTriGada + 2)), (ii * (VisotaStrokGrafik + 3)) + 3, SirinaTriGada, this.VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center, TextFlow.ClipBounds, 0);
                        }
                        else if (TriGada[iii, ii - 1] == 4)
                        {
                            ColorByte cviet = new ColorByte("red");
                            canvas.FillColor = Color.FromRgba(cviet.RedChannel, cviet.GreenChannel, cviet.BlueChannel, (byte)255);
                            canvas.FillRoundedRectangle((this.VisotaStrokGrafik * 3) + 3 + ((i - 1) * (SirinaTriGada + 2)), (ii * (VisotaStrokGrafik + 3)) + 3, SirinaTriGada, this.VisotaStrokGrafik, 3);
                            canvas.FontColor = Colors.White;//цвет текста
                            canvas.FontSize = (float)10;//размер шрифта
                            canvas.DrawString("4", (this.VisotaStrokGrafik * 3) + 3 + ((i - 1) * (SirinaTriGada + 2)), (ii * (VisotaStrokGrafik + 3)) + 3, SirinaTriGada, this.VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center, TextFlow.ClipBounds, 0);
                        }
                        // ShablonX and ShablonY are zero-based day and brigade, hence the + 1
                        // against the 1-based loop counters; the outline is drawn after the fill
                        // so it stays on top.
                        if (i == PlanData.ShablonX + 1 && ii == PlanData.ShablonY + 1)
                        {
                            canvas.StrokeColor = Colors.Lime;//обводка
                            canvas.StrokeSize = 3;//толщина обводки
                            canvas.DrawRoundedRectangle((this.VisotaStrokGrafik * 3) + 3 + ((i - 1) * (SirinaTriGada + 2)), (ii * (VisotaStrokGrafik + 3)) + 3, SirinaTriGada, this.VisotaStrokGrafik, 3);
                        }

                    }
                }
            }


        }
    }
}
