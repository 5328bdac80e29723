/*
 * Drives the rewarded video ad on Android and also acts as its listener. Initialize gets the SDK's
 * rewarded video instance, registers a new AdRewarded as its listener and starts a load. ShowAd
 * shows an ad that is already loaded, or sets showWhenLoaded so the loaded callback shows the ad
 * when it arrives. Earning the reward sets Settings.DateUnlockFeature one day ahead, and closing
 * or completing a video starts the next load. The ad instance and the pending-show flag are
 * static, so every instance shares them.
 */
using Android.Gms.Ads;
using Android.Gms.Ads.Reward;
using Android.Runtime;
using System;

[assembly: Xamarin.Forms.Dependency(typeof(CrossItOff.Droid.AdRewarded))]

namespace CrossItOff.Droid
{

    public class AdRewarded : AdListener, IRewardedVideoAdListener, IAdRewarded, IAdIntersitial
    {
        public static IRewardedVideoAd RewardedAd;
        /// <summary>
        /// ShowAd sets this when no ad is ready yet; the loaded callback clears it before showing,
        /// so one request leads to at most one automatic show.
        /// </summary>
        private static bool showWhenLoaded;

        public AdRewarded() { }

        protected AdRewarded(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        void IRewardedVideoAdListener.OnRewarded(IRewardItem reward)
        {
            // The unlock lasts 24 hours from the moment the reward is granted: a reward at 09:00
            // unlocks the feature until 09:00 the next day.
            Settings.DateUnlockFeature = DateTime.Now.AddDays(1);
        }

        void IRewardedVideoAdListener.OnRewardedVideoAdClosed()
        {
            // Starting a new load after each close keeps an ad ready for the next ShowAd call.
            LoadAd();
        }

        void IRewardedVideoAdListener.OnRewardedVideoAdFailedToLoad(int errorCode) { }

        void IRewardedVideoAdListener.OnRewardedVideoAdLeftApplication() { }

        void IRewardedVideoAdListener.OnRewardedVideoAdLoaded()
        {
            if (showWhenLoaded)
            {
                showWhenLoaded = false;
                RewardedAd.Show();
            }
        }

        void IRewardedVideoAdListener.OnRewardedVideoAdOpened() { }

        void IRewardedVideoAdListener.OnRewardedVideoStarted() { }

        public void OnRewardedVideoCompleted()
        {
            LoadAd();
        }

        public static void Initialize()
        {
            RewardedAd = MobileAds.GetRewardedVideoAdInstance(Android.App.Application.Context);
            RewardedAd.RewardedVideoAdListener = new AdRewarded();
            RewardedAd.UserId = Common.AdMobKey;

            LoadAd();
        }

        private static void LoadAd()
        {
            try
            {
                var adParams = new AdRequest.Builder();
                RewardedAd.LoadAd(Common.AdMobRewardedKey,
                adParams.Build());
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while showing ad: " + ex);
            }
        }

        public void ShowAd()
        {
            try
            {
                if (!Settings.DonatedEver)
                {
                    if (RewardedAd is null)
                        Initialize();

                    if (!RewardedAd.IsLoaded)
                    {
                        showWhenLoaded = true;
                        LoadAd();
                    }
                    else
                        RewardedAd.Show();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while showing ad: " + ex);
            }
        }
    }
}
