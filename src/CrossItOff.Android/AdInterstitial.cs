/*
 * Keeps one static interstitial ad for the whole process. Initialize creates it, attaches a
 * Listener that passes the SDK's loaded, opened and closed callbacks on as C# events, and starts
 * the first load. Closing an ad starts the next load, so an ad is usually waiting for the next
 * ShowAd call. ShowAd does nothing for users who have donated, and creates the ad itself if
 * Initialize has not run.
 */
using Android.App;
using Android.Gms.Ads;
using System;

[assembly: Xamarin.Forms.Dependency(typeof(CrossItOff.Droid.AdInterstitial))]

namespace CrossItOff.Droid
{
    /// <summary>
    /// Turns AdListener callbacks into plain C# events; each override raises its event, if a
    /// handler is attached, before calling the base method.
    /// </summary>
    internal class Listener : AdListener
    {
        public override void OnAdLoaded()
        {
            AdLoaded?.Invoke();
            base.OnAdLoaded();
        }
        public override void OnAdClosed()
        {
            AdClosed?.Invoke();
            base.OnAdClosed();
        }

        public override void OnAdOpened()
        {
            AdOpened?.Invoke();
            base.OnAdOpened();
        }

        public delegate void AdLoadedEvent();
        public event AdLoadedEvent AdLoaded;

        public delegate void AdClosedEvent();
        public event AdClosedEvent AdClosed;

        public delegate void AdOpenedEvent();
        public event AdOpenedEvent AdOpened;
    }

    public class AdInterstitial : IAdIntersitial
	{
		public static InterstitialAd interstitialAd;
		public AdInterstitial() { }

		public static void Initialize()
		{
			interstitialAd = new InterstitialAd(Android.App.Application.Context);
			interstitialAd.AdListener = new Listener();

			(interstitialAd.AdListener as Listener).AdClosed += () => LoadAd();
			interstitialAd.AdUnitId = App.StoreAllowed ? Common.AdMobIntersitialKey
													   : Common.AdMobIntersitialChinosKey;
            LoadAd();
		}

		private static void LoadAd()
		{
			try
			{
				var adParams = new AdRequest.Builder();
				interstitialAd.LoadAd(adParams.Build());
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
				// Users who have ever donated get no interstitial, and no ad object is created for
				// them here.
				if (!Settings.DonatedEver)
				{
					if (interstitialAd is null)
						Initialize();

					if (!interstitialAd.IsLoaded)
						LoadAd();

					interstitialAd.Show();
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("Error while showing ad: " + ex);
			}
		}

	}
}
