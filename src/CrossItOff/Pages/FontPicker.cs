/*
 * A popup that lists the fonts in Fonts, each label drawn in its own font. Tapping a label stores
 * that font in Settings.SelectedFontPick and closes the popup.
 */
using System.Collections.Generic;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace CrossItOff {
    public class FontPicker : PopupPage {
        /// <summary>
        /// A public static list shared by every picker, so a change to it shows in pickers built
        /// afterwards.
        /// </summary>
        public static List<FontPick> Fonts = new List<FontPick> {
            new FontPick("sans-serif", AppResources.Default),
            new FontPick("serif", "Serif"),
            new FontPick("monospace", "Monospace"),
        };

        public FontPicker(string text) {
            var layout = new StackLayout { BackgroundColor = Color.White, Padding = new Thickness(16), Spacing = 16 };
            foreach (var font in Fonts) {
                // A non-null text puts the same sample text on every label, each in its own font.
                // A null text shows each font's display name. StyleId holds the font name.
                var label = new Label { Text = text ?? font.DisplayName, FontFamily = font.ToString(), FontSize = 18, StyleId = font.Name };
                var tap = new TapGestureRecognizer();
                tap.Tapped += async (s, e) => {
                    Settings.SelectedFontPick = font;
                    // False closes the top popup without animation.
                    await PopupNavigation.Instance.PopAsync(false);
                };
                label.GestureRecognizers.Add(tap);
                layout.Children.Add(label);
            }
            Content = layout;
        }
    }
}
