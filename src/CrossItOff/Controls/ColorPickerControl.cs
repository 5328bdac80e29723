/*
 * Wraps one styled button as a color swatch. BackColor reads and writes the button's background,
 * Clicked is forwarded from the button, and SetSelected shows or hides a dark gray border.
 */
using System;
using Xamarin.Forms;

namespace CrossItOff {
    public class ColorPickerControl : ContentView {
        /// <summary>
        /// The style is looked up when the field is initialised, so Application.Current must
        /// already define ButtonBorderColorPicker before any instance is built.
        /// </summary>
        private readonly Button _button = new Button { Style = (Style)Application.Current.Resources["ButtonBorderColorPicker"] };

        public event EventHandler Clicked;

        public ColorPickerControl() {
            _button.Clicked += (s, e) => Clicked?.Invoke(s, e);
            Content = _button;
        }

        public Color BackColor {
            get => _button.BackgroundColor;
            set => _button.BackgroundColor = value;
        }

        public void SetSelected(bool selected) {
            _button.BorderColor = selected ? Common.DarkGray : Color.White;
            _button.BorderWidth = selected ? 3 : 0;
        }
    }
}
