/*
 * Modal page that lists in-app donation products and lets the user buy one. Products are fetched
 * off the UI thread while the page is built, then handed to the list on the main thread. A
 * successful purchase turns ads off, shows a thanks alert and pops the modal, and the cheat
 * handler turns ads off and closes without a purchase.
 */
using System;
using System.Threading.Tasks;
using Plugin.InAppBilling;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CrossItOff
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DonatePage
    {
        public DonatePage()
        {
            InitializeComponent();

            // Loading runs in the background so the constructor returns at once, and the list
            // stays empty until the products arrive.
            Task.Run(async () =>
            {
                var products = await PurchaseClient.GetProducts();
                
                // ItemsSource is set from the UI thread, because this callback runs on a
                // background task.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ListViewDonate.ItemsSource = products;
                });
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so the header switches text once Settings.DonatedEver is
            // true.
            LabelHeader.Text = Settings.DonatedEver ? AppResources.DonatedAlready : AppResources.Donate;
        }

        private async void ButtonDonate_OnClick(object sender, EventArgs e)
        {
            var element = (VisualElement)sender;
            // Disabled so repeated taps can't start a second purchase while one is pending, and
            // re-enabled when the purchase call returns.
            element.IsEnabled = false;

            //Try to purchase
            if (await PurchaseClient.PurchaseItem(((sender as View)?.BindingContext as InAppBillingProduct).ProductId))
            {
                // Reached only when PurchaseItem reports success.
                App.EnableAds(false);
                
                await DisplayAlert("", AppResources.ThanksDonate, AppResources.Ok);
                
                // Reuses the close handler to pop the modal, and the null arguments are harmless
                // because it never reads them.
                CloseButton_Clicked(null, null);
            }

            element.IsEnabled = true;
        }

        private async void CloseButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        private async void CheatBehavior_CheatInvoked(object sender, EventArgs e)
        {
            App.EnableAds(false);
            await Navigation.PopModalAsync();
        }

        private void ContactUs_Tapped(object sender, EventArgs e)
        {
            // Opens the mail client with a prefilled subject, and the returned task is not
            // awaited.
            Launcher.OpenAsync("mailto:support@app.example?subject=[CrossItOff]:&body= ,");
        }
    }
}
