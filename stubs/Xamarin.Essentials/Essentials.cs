// Stand-in for Xamarin.Essentials: preferences kept in a file on the device, the current activity, the display, app info and the launcher.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static Dictionary<string, string> _values;

        static string FilePath => Path.Combine(Application.Context.FilesDir.ParentFile.AbsolutePath, "shared_prefs", "xamarin.essentials.json");

        static Dictionary<string, string> Values => _values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        static T Get<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (typeof(Preferences))
            {
                return Values.TryGetValue(key, out var text) ? parse(text) : defaultValue;
            }
        }

        static void Store(string key, string value)
        {
            lock (typeof(Preferences))
            {
                if (value == null)
                {
                    Values.Remove(key);
                }
                else
                {
                    Values[key] = value;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
            }
        }

        public static string Get(string key, string defaultValue) => Get(key, defaultValue, s => s);
        public static bool Get(string key, bool defaultValue) => Get(key, defaultValue, bool.Parse);
        public static int Get(string key, int defaultValue) => Get(key, defaultValue, s => int.Parse(s, CultureInfo.InvariantCulture));
        public static double Get(string key, double defaultValue) => Get(key, defaultValue, s => double.Parse(s, CultureInfo.InvariantCulture));
        public static DateTime Get(string key, DateTime defaultValue) => Get(key, defaultValue, s => DateTime.FromBinary(long.Parse(s, CultureInfo.InvariantCulture)));

        public static void Set(string key, string value) => Store(key, value);
        public static void Set(string key, bool value) => Store(key, value.ToString());
        public static void Set(string key, int value) => Store(key, value.ToString(CultureInfo.InvariantCulture));
        public static void Set(string key, double value) => Store(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static void Set(string key, DateTime value) => Store(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));
    }

    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
        }

        /// <summary>
        /// Empty in this stub, so permission results are dropped; the real Xamarin.Essentials
        /// Platform hands them on to pending permission requests.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }

    public class DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo
        {
            get
            {
                var info = Xamarin.Forms.Device.Info;
                return new DisplayInfo(info.ScaledScreenSize.Width * info.ScalingFactor, info.ScaledScreenSize.Height * info.ScalingFactor, info.ScalingFactor);
            }
        }
    }

    public static class AppInfo
    {
        /// <summary>
        /// Built from the assembly version, where the real AppInfo reads the package's version name
        /// and code.
        /// </summary>
        static Version Version => (Platform.CurrentActivity?.GetType().Assembly ?? typeof(AppInfo).Assembly).GetName().Version;

        public static string PackageName => Platform.CurrentActivity.PackageName;
        public static string VersionString => $"{Version.Major}.{Version.Minor}";
        public static string BuildString => Version.Build.ToString(CultureInfo.InvariantCulture);
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            // This stub only prints the URI and completes, where the real Launcher starts an
            // activity to open it.
            Console.WriteLine("uri: " + uri);
            return Task.CompletedTask;
        }
    }
}
