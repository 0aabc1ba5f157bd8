/*
 * Draws two rounded panels in the theme colour: a 250-pixel panel at the left showing
 * CalendarState.IdString in white, and a 140-pixel panel starting at x 260.
 */
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using AldeNor.Clases;
using System;

namespace AldeNor.Drawables
{
    public class IdDrawable : IDrawable
    {
        public void Draw(ICanvas canvas, RectF dirtyRect)
        {
            //id
            ColorByte TemaColor = new ColorByte(Preferences.Default.Get<string>("Tema", "RoyalBlue"));

            // The theme colour name comes from the Tema preference, falling back to RoyalBlue when
            // none is stored.
            canvas.FillColor = Color.FromRgba(TemaColor.RedChannel, TemaColor.GreenChannel, TemaColor.BlueChannel, (byte)255);
            canvas.FillRoundedRectangle(0, 0, 250, 25, 10);

            canvas.FontColor = Colors.White;
            canvas.FontSize = 14;
            canvas.DrawString(CalendarState.IdString, 10, 0, 250, 25, HorizontalAlignment.Left, VerticalAlignment.Center);

            //Grafik

            canvas.FillColor = Color.FromRgba(TemaColor.RedChannel, TemaColor.GreenChannel, TemaColor.BlueChannel, (byte)255);
            canvas.FillRoundedRectangle(260, 0, 140, 25, 10);


            DateTime VremiaKalend = CalendarState.VremiaKalendar;
        }
    }
}
