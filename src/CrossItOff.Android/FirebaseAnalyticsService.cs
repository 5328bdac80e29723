/*
 * Sends events to Firebase Analytics for the shared code. The no-parameter and single-pair
 * overloads both lead into the dictionary overload, which copies each pair into a Bundle as a
 * string.
 */
using Android.OS;
using CrossItOff.Models;
using Firebase.Analytics;
using System.Collections.Generic;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(CrossItOff.Droid.FirebaseAnalyticsService))]

namespace CrossItOff.Droid
{
	public class FirebaseAnalyticsService : IFirebaseAnalyticsService
	{
		public void LogEvent(string eventId) { LogEvent(eventId, null); }

		public void LogEvent(string eventId, string paramName, string value) { LogEvent(eventId, new Dictionary<string, string> { { paramName, value } }); }

		public void SetUserId(string userId)
		{
			FirebaseAnalytics.GetInstance(Platform.CurrentActivity.ApplicationContext).SetUserId(userId);
		}

		public void LogEvent(string eventId, IDictionary<string, string> parameters)
		{
			var analytics = FirebaseAnalytics.GetInstance(Platform.CurrentActivity.ApplicationContext);

			// A null dictionary logs the event with no parameters; an empty one logs it with an
			// empty Bundle.
			if (parameters is null)
			{
				analytics.LogEvent(eventId, null);
				return;
			}

			var bundle = new Bundle();
			foreach (var param in parameters)
			{
				bundle.PutString(param.Key, param.Value);
			}
			analytics.LogEvent(eventId, bundle);
		}
	}
}
