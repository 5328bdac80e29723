/*
 * Shows the shared AdBanner view on Android as an AdView from Google Mobile Ads. When the renderer
 * first gets an element, it builds the native view and takes its size from the element's Size
 * value. It then picks the ad unit key from App.StoreAllowed, requests an ad and installs the view
 * as the native control. Any error along the way is written to the console and goes no further.
 */
using Android.Content;
using Android.Gms.Ads;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CrossItOff.AdBanner), typeof(CrossItOff.Droid.AdBannerRenderer))]

namespace CrossItOff.Droid
{
	public class AdBannerRenderer : ViewRenderer
	{
		#region Fields

		private Context context;

		#endregion Fields

		#region Constructor

		public AdBannerRenderer(Context _context) : base(_context) { context = _context; }

		#endregion Constructor

		#region Overrides

		protected override void OnElementChanged(ElementChangedEventArgs<View> e)
		{
			base.OnElementChanged(e);
			try
			{
				// Only the first attachment, when there is no previous element, builds the AdView;
				// when the element is swapped, the existing native control stays as it is.
				if (e.OldElement is null)
				{
					AdView adView = new AdView(Context);

					switch ((Element as AdBanner).Size)
					{
						case AdBanner.Sizes.Banner:
							adView.AdSize = AdSize.Banner;
							break;

						case AdBanner.Sizes.LargeBanner:
							adView.AdSize = AdSize.LargeBanner;
							break;

						case AdBanner.Sizes.MediumRectangle:
							adView.AdSize = AdSize.MediumRectangle;
							break;

						case AdBanner.Sizes.FullBanner:
							adView.AdSize = AdSize.FullBanner;
							break;

						case AdBanner.Sizes.Leaderboard:
							adView.AdSize = AdSize.Leaderboard;
							break;

						case AdBanner.Sizes.SmartBanner:
							adView.AdSize = AdSize.SmartBanner;
							break;

						// Any size without its own case falls back to the standard banner.
						default:
							adView.AdSize = AdSize.Banner;
							break;
					}
					adView.AdUnitId = App.StoreAllowed ? Common.AdMobBannerKey : Common.AdMobBannerChinoKey;

					var adParams = new AdRequest.Builder();
					adView.LoadAd(adParams.Build());
					SetNativeControl(adView);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine($"Error while showing ad: {ex}");
			}
		}

		#endregion Overrides
	}
}
