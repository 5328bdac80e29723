/*
 * Holds the data for one finger-drawn stroke: an empty Skia path created at construction, its
 * color, its width, and a blend mode that defaults to Color.
 */
using CrossItOff.Pages;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace CrossItOff.Models {
    public class FingerPaintPolyline {
        public SKBlendMode BlendMode { get; set; } = SKBlendMode.Color;
        public FingerPaintPolyline() {
            Path = new SKPath();
        }
        public SKPath Path { set; get; }
        public Color StrokeColor { set; get; }
        public float StrokeWidth { set; get; }
    }
}
