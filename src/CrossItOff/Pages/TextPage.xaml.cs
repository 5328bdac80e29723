/*
 * Shows a popup where the user types text and sets its font family, size, bold, italic and color.
 * SetUI copies the font, size and color from Settings into the controls when the page appears, and
 * again when the font picker or the shared color picker closes. Size changes are written back to
 * Settings, while bold and italic live only in this page's flags. Confirming copies the typed text
 * into Text and closes all popups.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace CrossItOff
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextPage : Rg.Plugins.Popup.Pages.PopupPage
    {

        private Point _location;

        public string Text { get; set; }
        /// <summary>
        /// Reads the entry's current attributes on each access, so it reflects the latest bold and
        /// italic toggles.
        /// </summary>
        public FontAttributes FontAttributes => TextEntry.FontAttributes;

        public FontPick FontPick { get; set; }

        public TextPage()
        {
            InitializeComponent();
        }

        public TextPage(Point location)
        {
            _location = location;
            InitializeComponent();
            // On Android, pan mode moves the window so the focused entry stays above the keyboard
            // instead of resizing the layout. This is an app-wide setting, not one limited to this
            // page.
            Xamarin.Forms.Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Pan);
        }

        protected override  void OnAppearing()
        {
            base.OnAppearing();

            SetUI();
            TextEntry.Focus();

            // App.ColorPicker is one shared instance, so this handler is removed in OnDisappearing
            // to stop handlers piling up each time the page reopens.
            App.ColorPicker.Disappearing += ColorPicker_Disappearing;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            App.ColorPicker.Disappearing -= ColorPicker_Disappearing;
        }

        private void SetUI()
        {
            FontFamilyButton.FontFamily = Settings.SelectedFontPick.ToString();
            FontFamilyButton.Text = Settings.SelectedFontPick.DisplayName;

            TextEntry.TextColor = Settings.ColorMainWithOpacity;
            TextEntry.FontFamily = Settings.SelectedFontPick.ToString();

            // Bold and italic are offered only for font picks whose ttf is null.
            ButtonSizeBold.IsEnabled = Settings.SelectedFontPick.ttf == null;
            ButtonSizeItalic.IsEnabled = Settings.SelectedFontPick.ttf == null;

            ButtonSizeBold.TextColor = ButtonSizeBold.IsEnabled ? Common.DarkRed : Common.LightGray;
            ButtonSizeItalic.TextColor = ButtonSizeBold.IsEnabled ? Common.DarkRed : Common.LightGray;

            TextEntry.FontSize = Settings.TextSize;
            ButtonColor.TextColor = Settings.ColorMainWithOpacity;
        }

        void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            Text = TextEntry.Text;
            App.CloseAllPopup();
        }

        void ButtonSize_Clicked(System.Object sender, System.EventArgs e)
        {
            // The enlarge button adds 2 points and any other sender subtracts 2.
            int fontSizeStep = sender == ButtonSizeBig ? 2 : -2;

            // Keeps the size within 14 to 38. For example, 36 grows to 38, but a further step to
            // 40 is ignored; a size starting at 15 can only reach 37.
            if (TextEntry.FontSize + fontSizeStep <= 38 && TextEntry.FontSize + fontSizeStep >= 14)
            {
                TextEntry.FontSize = TextEntry.FontSize + fontSizeStep;
                Settings.TextSize = TextEntry.FontSize;
                TextEntry.Refresh();
            }

        }

        bool isBold;
        void ButtonSizeBold_Clicked(System.Object sender, System.EventArgs e)
        {
            isBold = !isBold;
            SetAttributes();
        }

        void SetAttributes()
        {
            // Clears both attributes, then rebuilds them from the two flags so that toggling one
            // never drops the other.
            TextEntry.FontAttributes = FontAttributes.None;
            FontFamilyButton.FontAttributes = FontAttributes.None;
            if (isBold)
            {
                FontFamilyButton.FontAttributes = TextEntry.FontAttributes | FontAttributes.Bold;
                TextEntry.FontAttributes = TextEntry.FontAttributes | FontAttributes.Bold;
            }

            if (isItalic)
            {
                // Builds on the entry's value, which already holds Bold when isBold is set, so the
                // button ends up with Bold|Italic.
                FontFamilyButton.FontAttributes = TextEntry.FontAttributes | FontAttributes.Italic;
                TextEntry.FontAttributes = TextEntry.FontAttributes | FontAttributes.Italic;
            }
        }

        bool isItalic;
        void ButtonSizeItalic_Clicked(System.Object sender, System.EventArgs e)
        {
            isItalic = !isItalic;
            SetAttributes();
        }

        async void FontFamilyButton_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Passes the typed text to the picker only when it is longer than 3 characters.
                // Shorter or null text passes null.
                FontPicker fontPicker = new FontPicker(TextEntry.Text?.Length > 3 ? TextEntry.Text : null);
                fontPicker.Disappearing += (s, ev) =>
                {
                    // Takes the picker's choice from Settings on close, then SetUI reapplies it
                    // along with the bold and italic availability.
                    FontPick = Settings.SelectedFontPick;
                    SetUI();
                };
                await PopupNavigation.Instance.PushAsync(fontPicker, false);
            }
            catch (Exception) {}
        }

        async void ButtonColor_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                await PopupNavigation.Instance.PushAsync(App.ColorPicker, false);
            }
            catch (Exception) {}
        }

        private void ColorPicker_Disappearing(object sender, EventArgs e)
        {
            SetUI();
        }
    }
}
