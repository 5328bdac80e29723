/*
 * Holds one piece of text to draw: the string, its location, its color, its font attributes and
 * font pick, its size, and a blend mode that defaults to Color.
 */
using CrossItOff.Pages;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace CrossItOff.Models {
    public class PaintText {
        public SKBlendMode BlendMode { get; set; } = SKBlendMode.Color;
        public PaintText(string text) {
            Text = text;
        }
        public SKPoint Location { set; get; }
        public string Text { set; get; }

        public Color TextColor { get; set; }

        public FontAttributes FontAttributes { get; set; }

        public FontPick FontPick { get; set; }

        /// <summary>
        /// The default of 18 matches the 18.0 default of Settings.TextSize.
        /// </summary>
        public float TextSize { get; set; } = 18;
    }
}
