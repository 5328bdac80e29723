/*
 * A popup page for picking the main color. Tapping a color button saves that button's color to
 * Settings, updates which control is marked selected, blinks the button and closes the popup.
 * Cancel calls the view model's Cancel and then closes the popup. Each time the page appears, the
 * view model gets the current color and opacity from Settings.
 */
using System;
using System.Linq;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;

namespace CrossItOff
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ColorPickerView : PopupPage
    {
        private ColorPickerControl _selectedButton;
        private ColorPickerViewModel _vm = new ColorPickerViewModel();
        
        public ColorPickerView()
        {
            // The binding context is set before InitializeComponent so the XAML bindings find the
            // view model when they are created.
            this.BindingContext = _vm;

            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // These are read on every appearance, not in the constructor, so the page shows
            // whatever Settings holds at that moment.
            _vm.InitialColor = Settings.ColorMain;
            _vm.InitialOpacity = Settings.Opacity;
        }

        /// <summary>
        /// Walks the logical tree recursively. A ColorPickerControl is marked selected only when
        /// its BackColor equals Settings.ColorMain, and child views with no children of their own
        /// are skipped.
        /// </summary>
        private void RefreshSelected(View v)
        {
            foreach (var item in v.LogicalChildren)
            {
                if (item is ColorPickerControl)
                {
                    (item as ColorPickerControl).SetSelected((item as ColorPickerControl).BackColor == Settings.ColorMain);
                }
                else if (item is View)
                {
                    if ((item as View).LogicalChildren.Count() > 0)
                    {
                        RefreshSelected((View)item);
                    }
                }
            }
        }

        private async void Button_OnClicked(object sender, EventArgs e)
        {
            // The tapped button is expected to sit directly inside a ColorPickerControl, which
            // holds the color.
            _selectedButton = ((sender as Button).Parent as ColorPickerControl);
            Settings.ColorMain = _selectedButton.BackColor;

            // Runs before the blink is awaited, so the highlight changes at once.
            RefreshSelected(Content);

            await AnimationExtensions.BlinkColor(sender as Button, Common.MediumGray, _selectedButton.BackColor);

            // The popup closes only after the blink finishes.
            App.CloseLastPopup();
        }

        private void ButtonCancel_OnClicked(object sender, EventArgs e)
        {
            _vm.Cancel();
            App.CloseLastPopup();
        }

        private void Slider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            
        }

        private async void CheatEffect_CheatInvoked(object sender, EventArgs e)
        {
            await Application.Current.MainPage.DisplayAlert($"Test mode on v{Xamarin.Essentials.AppInfo.VersionString} b{Xamarin.Essentials.AppInfo.BuildString}", "Enable ads. Reboot", "Ok");

            // After the alert is dismissed, purchases are consumed, ads are turned on and the
            // unlock time is set to now.
            await PurchaseClient.ConsumeAllPurchases();
            App.EnableAds(true);
            Settings.DateUnlockFeature = DateTime.Now;
        }
    }
}
