/*
 * Extension helpers that flash a view's background and format a Forms color as a hex string.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CrossItOff {
    public static class AnimationExtensions {
        public static async Task BlinkColor(this VisualElement element, Color blinkColor, Color finalColor) {
            // Two cycles of 50 ms blink color and 50 ms final color take about 200 ms, and the
            // view ends on finalColor.
            for (int i = 0; i < 2; i++) {
                element.BackgroundColor = blinkColor;
                await Task.Delay(50);
                element.BackgroundColor = finalColor;
                await Task.Delay(50);
            }
        }
    }

    public static class ColorExtensions {
        public static string ToHexString(this Color color, bool includeAlpha) {
            // Each 0–1 channel is scaled to 0–255 and rounded, so red 1, green 0.5, blue 0 gives
            // #FF8000, because 127.5 rounds to 128 (0x80). With alpha, the order is ARGB.
            Func<double, string> hex = c => ((int)Math.Round(c * 255)).ToString("X2");
            return "#" + (includeAlpha ? hex(color.A) : "") + hex(color.R) + hex(color.G) + hex(color.B);
        }
    }
}
