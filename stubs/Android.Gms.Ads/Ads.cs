// Stand-in for Xamarin.GooglePlayServices.Ads (Android.Gms.Ads): ads that load at once and print when shown.
using System;
using Android.Content;
using Android.Gms.Ads.Reward;
using Android.Runtime;

namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        private static IRewardedVideoAd rewardedVideoAd;

        /// <summary>
        /// Only prints the application code; the SDK is never initialized.
        /// </summary>
        public static void Initialize(Context context, string applicationCode) => Console.WriteLine("ad: initialized " + applicationCode);
        public static IRewardedVideoAd GetRewardedVideoAdInstance(Context context) => rewardedVideoAd ??= new RewardedVideoAd();
    }

    public class AdRequest : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public abstract class AdListener : Java.Lang.Object
    {
        protected AdListener() { }
        protected AdListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual void OnAdLoaded() { }
        public virtual void OnAdOpened() { }
        public virtual void OnAdClosed() { }
    }

    public sealed class InterstitialAd : Java.Lang.Object
    {
        public InterstitialAd(Context context) { }

        public AdListener AdListener { get; set; }
        public string AdUnitId { get; set; }
        public bool IsLoaded { get; private set; }

        /// <summary>
        /// Loads at once and calls OnAdLoaded during this call, where Google Mobile Ads loads over
        /// the network and reports later.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            IsLoaded = true;
            AdListener?.OnAdLoaded();
        }

        /// <summary>
        /// Calls OnAdOpened and OnAdClosed back to back in this call; no ad is shown or waits for
        /// the user to close it.
        /// </summary>
        public void Show()
        {
            if (IsLoaded)
            {
                IsLoaded = false;
                Console.WriteLine("ad: interstitial " + AdUnitId);
                AdListener?.OnAdOpened();
                AdListener?.OnAdClosed();
            }
        }
    }

    public sealed class AdSize : Java.Lang.Object
    {
        public const int FullWidth = -1;
        public const int AutoHeight = -2;
        public static readonly AdSize Banner = new AdSize(320, 50, "BANNER");
        public static readonly AdSize LargeBanner = new AdSize(320, 100, "LARGE_BANNER");
        public static readonly AdSize MediumRectangle = new AdSize(300, 250, "MEDIUM_RECTANGLE");
        public static readonly AdSize FullBanner = new AdSize(468, 60, "FULL_BANNER");
        public static readonly AdSize Leaderboard = new AdSize(728, 90, "LEADERBOARD");
        public static readonly AdSize SmartBanner = new AdSize(FullWidth, AutoHeight, "SMART_BANNER");
        private readonly string name;

        private AdSize(int width, int height, string name) => (Width, Height, this.name) = (width, height, name);

        public int Width { get; }
        public int Height { get; }
        public override string ToString() => name;
    }

    public class AdView : Android.Views.ViewGroup
    {
        public AdView(Context context) : base(context) { }

        public AdSize AdSize { get; set; }
        public string AdUnitId { get; set; }
        /// <summary>
        /// Prints the unit and size instead of loading and showing a banner.
        /// </summary>
        public void LoadAd(AdRequest request) => Console.WriteLine($"ad: banner {AdUnitId} {AdSize}");
    }
}
