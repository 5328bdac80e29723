/*
 * Boots the Xamarin.Forms app and holds static helpers that the rest of the app calls. The region,
 * resolved lazily from the network country or the device language, decides whether store features
 * are allowed. CheckReview uses dates kept in Settings to schedule review and donation prompts,
 * and it checks past purchases to turn ads on or off through EnableAds. The popup helpers queue
 * their work on the main thread and ignore any errors.
 */
using System;
using System.Globalization;
using CrossItOff.Models;
using Plugin.StoreReview;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace CrossItOff
{
    public partial class App : Application
    {
        public static IFirebaseAnalyticsService Firebase = DependencyService.Get<IFirebaseAnalyticsService>();
        private static int daysToAskReview = 12;
        private static int daysToAskDonate = 6;
        private static RegionInfo regionInfo;

        public static IDependencyUtils Utils = DependencyService.Get<IDependencyUtils>();

        private static bool CheckedPurchasesToday = false;
        public static ColorPickerView ColorPicker;

        /// <summary>
        /// A null region gives null != "CN", which is true, so the store stays allowed when the
        /// region cannot be resolved.
        /// </summary>
        public static bool StoreAllowed => RegionInfo?.TwoLetterISORegionName != "CN";
        public static RegionInfo RegionInfo
        {
            get
            {
                if (regionInfo == null)
                {
                    try
                    {
                        // If an exception is swallowed here, regionInfo stays null, so the lookup
                        // is tried again on the next access.
                        regionInfo = Utils.GetNetworkCountry() != null ? Utils.GetNetworkCountry() : Utils.GetDeviceLanguage();
                    }
                    catch (Exception ex)
                    {
                    }
                }
                return regionInfo;
            }
            set
            {
                regionInfo = value;
            }
        }

        public App()
        {
            InitializeComponent();

            var storeOK = StoreAllowed ? "yes" : "no, porque soy chino";
            Firebase?.LogEvent("CrossItOff: Store allowed=" + storeOK);

            // The designer gets only the initialized component, with no settings writes,
            // permission checks or MainPage.
            if (DesignMode.IsDesignModeEnabled)
            {
                return;
            }

            if (Settings.DateAskReview == DateTime.MinValue)
            {
                // On first launch the date is set to now plus 12/4.0 = 3 days, and CheckReview
                // adds 12 more, so the first review prompt comes about 15 days after install.
                Settings.DateAskReview = DateTime.Now.AddDays(daysToAskReview / 4.0f);
            }

            AppResources.Culture = CultureInfo.CurrentCulture;

            Utils.CheckAppPermissions();

            MainPage = new MainPage();
        }

        public static void EnableAds(bool enable)
        {
            try
            {
                // Turning ads off marks the user as a donor, which also makes CheckReview skip
                // later purchase checks and donation prompts.
                Settings.DonatedEver = !enable;
                Device.BeginInvokeOnMainThread(()=>
                { 
                    ((MainPageViewModel)Current.MainPage.BindingContext).AdsVisible = enable;
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Callers cannot await this async void method. The review prompt takes precedence and
        /// returns early, so each call shows at most one dialog.
        /// </summary>
        public static async void CheckReview()
        {
            if (!StoreAllowed) return;

            // The static flag limits the purchase lookup to once per process.
            if (!CheckedPurchasesToday &&  !Settings.DonatedEver)
            {
                EnableAds(! (await PurchaseClient.AnyPurchaseEver()));
                CheckedPurchasesToday = true;
            }
            // DateTime.MaxValue marks the review as done, so the user is never asked again.
            if (Settings.DateAskReview != DateTime.MaxValue)
            {
                if (Settings.DateAskReview.AddDays(daysToAskReview) <= DateTime.Now)
                {
                    if (await Current.MainPage.DisplayAlert("", AppResources.ReviewApp, AppResources.Ok, AppResources.Cancel))
                    {
                        CrossStoreReview.Current.OpenStoreReviewPage(Xamarin.Essentials.AppInfo.PackageName);
                       
                        Settings.DateAskReview = DateTime.MaxValue;
                    }
                    else
                    {
                        // Declining pushes the next review prompt 12 days into the future.
                        Settings.DateAskReview = DateTime.Now.AddDays(daysToAskReview);
                    }

                    return;
                }
            }

            if (!Settings.DonatedEver)
            {
                if (Settings.DateAskDonate.AddDays(daysToAskDonate) <= DateTime.Now)
                {
                    if (await Current.MainPage.DisplayAlert("", AppResources.DonateToApp, AppResources.Ok, AppResources.Cancel))
                    {
                        await Current.MainPage.Navigation.PushModalAsync(new DonatePage());
                    }

                    // The next donation prompt is moved 6 days ahead whether the user accepted or
                    // declined.
                    Settings.DateAskDonate = DateTime.Now.AddDays(daysToAskDonate);
                }
            }
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

        public static void CloseAllPopup()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // The count check avoids popping an empty stack, and the popups close without
                    // animation.
                    if (PopupNavigation.Instance?.PopupStack?.Count > 0)
                        await PopupNavigation.Instance.PopAllAsync(false);
                }
                catch (Exception ex)
                {
                }
            });
        }
        /// <summary>
        /// Pops only the topmost popup, using the same guard and error handling as CloseAllPopup.
        /// </summary>
        public static void CloseLastPopup()
        {
            Device.BeginInvokeOnMainThread(async () =>
            { 
                try
                {
                    if (PopupNavigation.Instance?.PopupStack?.Count > 0)
                        await PopupNavigation.Instance.PopAsync(false);
                }
                catch (Exception ex)
                {
                }
            });
        }
    }
}
