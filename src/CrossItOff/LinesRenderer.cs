/*
 * Paints the shared drawing state kept on MainPage onto a SkiaSharp canvas each time the scene
 * renders. Finished actions go first, as stroked paths or multi-line text, then strokes still in
 * progress, and last MainPage.Bitmap behind everything. One stroke paint is reused, with its
 * color, width and blend mode reset before every path.
 */
using System;
using CrossItOff.Models;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System.Linq;
using Xamarin.Forms;

namespace CrossItOff
{
    public class LinesRenderer : SkiaScene.ISKSceneRenderer
    {
        private SKPaint _paint = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            StrokeCap = SKStrokeCap.Round,
            StrokeJoin = SKStrokeJoin.Round,
            IsAntialias = true,
        };


        void SkiaScene.ISKSceneRenderer.Render(SKCanvas canvas, float angleInRadians, SKPoint center, float scale)
        {
            // The copy is reversed before drawing, so items paint in the opposite order to how
            // Actions enumerates them, and each later-painted item covers earlier ones.
            var all = MainPage.Actions.ToArray().Reverse().ToList();

            for (int i = 0; i < all.Count; i++)
            {
                var t = all[i];

                if (t is FingerPaintPolyline)
                {
                    var polyline = t as FingerPaintPolyline;

                    _paint.Color = polyline.StrokeColor.ToSKColor();
                    _paint.StrokeWidth = polyline.StrokeWidth;
                    _paint.BlendMode = polyline.BlendMode;
                    canvas.DrawPath(polyline.Path, _paint);
                }
                else if (t is PaintText)
                {
                    // A failure while building or drawing one text item is written to the console
                    // and skipped, so the rest of the scene still draws.
                    try
                    {
                        var paintText = t as PaintText;
                        SKTypeface typeface;
                        // A font with a ttf asset loads from that asset; otherwise the family is
                        // looked up by name, with the Bold and Italic flags mapped to weight and
                        // slant.
                        if (paintText.FontPick.ttf != null)
                        {
                            typeface = App.Utils.GetSkiaTypefaceFromAssetFont(paintText.FontPick.ttf);
                        }
                        else
                        {
                            typeface = SKTypeface.FromFamilyName(
                                paintText.FontPick.Name,
                                paintText.FontAttributes.HasFlag(FontAttributes.Bold) ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal,
                                SKFontStyleWidth.Normal,
                                 paintText.FontAttributes.HasFlag(FontAttributes.Italic) ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright
                            );
                        }

                        var textPaint = new SKPaint
                        {
                            Color = paintText.TextColor.ToSKColor(),
                            Style = SKPaintStyle.Fill,
                            BlendMode = paintText.BlendMode,
                            TextSize = paintText.TextSize,
                            Typeface = typeface
                        };

                        DrawString(paintText.Text, canvas, textPaint, paintText.Location);
                    }
                    catch(Exception ex)
                    {
                        Console.WriteLine(ex.ToString());
                    }
                    
                }

            }

            // Strokes still being drawn come after all finished actions, so they appear on top.
            foreach (var polyline in MainPage.InProgressPolylines.Values)
            {

                _paint.Color = polyline.StrokeColor.ToSKColor();
                _paint.StrokeWidth = polyline.StrokeWidth;
                _paint.BlendMode = polyline.BlendMode;
                canvas.DrawPath(polyline.Path, _paint);
            }

            // DstOver paints the bitmap only where the canvas is still transparent, so it shows
            // behind what was already drawn.
            var erased = new SKPaint() { BlendMode = SKBlendMode.DstOver };
            canvas.DrawBitmap(MainPage.Bitmap, MainPage.BitmapX, MainPage.BitmapY, erased);

        }



        void DrawString(string text, SKCanvas canvas, SKPaint paint, SKPoint location)
        {
            string[] lines = text.Split('\n');
            int sum = 0;

            for (int i = 0; i < lines.Length; i++)
            {
                canvas.DrawText(lines[i], location.X, location.Y + sum, paint);
                // FontSpacing is truncated at each step, so with a spacing of 23.4 the lines sit
                // at Y, Y+23 and Y+46.
                sum += (int)paint.FontSpacing;
            }
        }

    }
}
