/*
 * Popup that offers to unlock zoom or write, chosen by the Feature passed in. Its labels come from
 * AppResources, and the donate option is hidden when App.StoreAllowed is false.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
namespace CrossItOff
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DialogPage: Rg.Plugins.Popup.Pages.PopupPage
    {
        public Feature FeatureType = Feature.Unknown;
        public DialogPage(Feature type)
        {
            FeatureType = type;
            InitializeComponent();
            // Any type other than Zoom, including Unknown, gets the write texts. An empty title
            // leaves the label's XAML text in place.
            string title = type == Feature.Zoom ? AppResources.Zoom : AppResources.Write;
            if (!String.IsNullOrEmpty(title))
            {
                TitleLabel.Text = title;
            }
            DescriptionLabel.Text = type == Feature.Zoom ? AppResources.UnlockZoom : AppResources.UnlockWrite;

            if (!App.StoreAllowed)
            {
                DonateButton.IsVisible = false;
                // Without store access, a fixed message replaces the resource description.
                DescriptionLabel.Text = "您只需观看视频即可解锁此功能一天。\r\n" + (type == Feature.Zoom ? "要解锁缩放功能吗？" : "要解锁书写功能吗？");
            }

        }

        private async void WatchButton_Clicked(object sender, EventArgs e)
        {
            await this.Navigation.PopPopupAsync(true);
            DependencyService.Get<IAdRewarded>().ShowAd();
        }

        private async void DonateButton_Clicked(object sender, EventArgs e)
        {
            ((Button)sender).IsEnabled = false;
            await Navigation.PushModalAsync(new DonatePage(), false);
            await this.Navigation.PopPopupAsync(false);
            ((Button)sender).IsEnabled = true;
        }
    }
}
