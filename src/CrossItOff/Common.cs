/*
 * Shared constants: a fixed color palette and the AdMob identifier strings for the app and its
 * banner, interstitial and rewarded ad units.
 */
using Xamarin.Forms;

namespace CrossItOff {
    public static class Common {
        public static readonly Color DarkRed = Color.FromHex("#8B0000");
        public static readonly Color Accent = Color.FromHex("#C62828");
        public static readonly Color LightGray = Color.FromHex("#D3D3D3");
        public static readonly Color MediumGray = Color.FromHex("#9E9E9E");
        public static readonly Color DarkGray = Color.FromHex("#424242");
        /// <summary>
        /// Color.FromRgba with int arguments takes 0–255 per channel, so alpha 128 is black at
        /// about 50% opacity (128/255 ≈ 0.5).
        /// </summary>
        public static readonly Color OverlayAlpha = Color.FromRgba(0, 0, 0, 128);

        public const string AdMobKey = "YOUR_ADMOB_APP_ID";
        public const string AdMobBannerKey = "YOUR_ADMOB_BANNER_ID";
        public const string AdMobBannerChinoKey = "YOUR_ADMOB_BANNER_CN_ID";
        public const string AdMobIntersitialKey = "YOUR_ADMOB_INTERSTITIAL_ID";
        public const string AdMobIntersitialChinosKey = "YOUR_ADMOB_INTERSTITIAL_CN_ID";
        public const string AdMobRewardedKey = "YOUR_ADMOB_REWARDED_ID";
    }
}
