/*
 * Returns a new AdMob request builder with no options set on each call.
 */
using Android.Gms.Ads;

namespace CrossItOff.Droid
{
	public class DroidCommon
	{
		public static AdRequest.Builder GetAdBuilder()
		{
			return new AdRequest.Builder();
		}
	}
}
