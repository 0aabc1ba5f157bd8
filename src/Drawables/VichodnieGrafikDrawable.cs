/*
 * Draws a row of seven rounded day squares with two-letter labels and a caption, coloring each
 * square green when its CalendarState.VMassivGrafik entry is null and red otherwise. The array
 * index and the on-screen slot differ: index 0 is drawn in the last slot, and indices 1 to 6 fill
 * slots 0 to 5.
 */
using Microsoft.Maui.Graphics;
using AldeNor.Clases;
using System.Globalization;

namespace AldeNor.Drawables;

public class VichodnieGrafikDrawable : IDrawable
{
    DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;//Для локальных дат
    DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
    DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;

    /// <summary>
    /// This is copied once when the drawable is created, so later changes to
    /// CalendarState.VisotaStrokGrafikPD are not seen by this instance.
    /// </summary>
    int VisotaStrokGrafik = CalendarState.VisotaStrokGrafikPD;

    /// <summary>
    /// Indexed like VMassivGrafik, with index 0 labelled "ВС".
    /// </summary>
    string[] DniNedeli = { "ВС", "ПН", "ВТ", "СР", "ЧТ", "ПТ", "СБ" };

    int NomerDayOfWeek=0;

    public async void Draw(ICanvas canvas, RectF dirtyRect)
    {
        if (CalendarState.VMassivGrafik == null)
        {
            return;
        }

        ColorByte color_back = new(Microsoft.Maui.Storage.Preferences.Default.Get("Tema", "RoyalBlue"));
        canvas.FillColor = Color.FromRgba(color_back.RedChannel, color_back.GreenChannel, color_back.BlueChannel, (byte)255);
        canvas.FillRoundedRectangle(0, 0, 400, 60, 10);

        // VMassivGrafik must hold at least seven entries. A slot's x is 10 + slot ×
        // (VisotaStrokGrafik + 20); with a size of 30, index 3 lands in slot 2 at x = 110.
        for (int i = 0; i < 7; i++)
        {
            switch (i)
            {
                case 1:
                    {
                        NomerDayOfWeek = 0;
                        break;
                    }
                case 2:
                    {
                        NomerDayOfWeek = 1;
                        break;
                    }
                case 3:
                    {
                        NomerDayOfWeek = 2;
                        break;
                    }
                case 4:
                    {
                        NomerDayOfWeek = 3;
                        break;
                    }
                case 5:
                    {
                        NomerDayOfWeek = 4;
                        break;
                    }
                case 6:
                    {
                        NomerDayOfWeek = 5;
                        break;
                    }
                case 0:
                    {
                        NomerDayOfWeek = 6;
                        break;
                    }
            }

            if (CalendarState.VMassivGrafik[i] == null)
            {
                ColorByte color = new("green");
                canvas.FillColor = Color.FromRgba(color.RedChannel, color.GreenChannel, color.BlueChannel, (byte)255);
                canvas.FillRoundedRectangle(10 + NomerDayOfWeek * (VisotaStrokGrafik + 20), 5, VisotaStrokGrafik, VisotaStrokGrafik, 3);
            }
            else
            {
                ColorByte color = new("red");
                canvas.FillColor = Color.FromRgba(color.RedChannel, color.GreenChannel, color.BlueChannel, (byte)255);
                canvas.FillRoundedRectangle(10 + NomerDayOfWeek * (VisotaStrokGrafik + 20), 5, VisotaStrokGrafik, VisotaStrokGrafik, 3);
            }
            canvas.FontColor = Colors.White;
            canvas.FontSize = 14;
            canvas.DrawString(DniNedeli[i], 10 + NomerDayOfWeek * (VisotaStrokGrafik + 20), 5, VisotaStrokGrafik, VisotaStrokGrafik, HorizontalAlignment.Center, VerticalAlignment.Center);
        }
        canvas.FontColor = Colors.White;
        canvas.FontSize = 14;
        // The caption is placed at y = 3 + the square size, just under the row.
        canvas.DrawString("Недельные выходные", 10, 3 + VisotaStrokGrafik, 200, 20, HorizontalAlignment.Left, VerticalAlignment.Center);
    }
}
