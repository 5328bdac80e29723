// Stand-in for Xamarin.Firebase.Analytics (Firebase.Analytics): analytics that print each event.
using System;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Firebase.Analytics
{
    public sealed class FirebaseAnalytics : Java.Lang.Object
    {
        private static readonly FirebaseAnalytics instance = new FirebaseAnalytics();

        public static FirebaseAnalytics GetInstance(Context context) => instance;
        public void SetUserId(string id) => Console.WriteLine("analytics: user " + id);

        /// <summary>
        /// Prints the event and its parameters; nothing is sent to Firebase.
        /// </summary>
        public void LogEvent(string name, Bundle parameters) =>
            Console.WriteLine("analytics: " + name + string.Concat(parameters?.KeySet().Select(k => $" {k}={parameters.GetString(k)}") ?? Array.Empty<string>()));
    }
}
