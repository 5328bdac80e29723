// Stand-in for Mono.Android (Android.OS, Android.Util, Android.Media): bundles, version, storage dirs, log, media scanner.
using System;
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key) => values.GetValueOrDefault(key);
        public ICollection<string> KeySet() => values.Keys;
    }

    public enum BuildVersionCodes
    {
        M = 23,
        Q = 29
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// This always reports API 29, whatever the host, whereas a real device reports its own
            /// level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(System.IO.Path.Combine(Android.Runtime.Phone.StorageRoot, type));
        public static bool InvokeIsExternalStorageRemovable(Java.IO.File path) => false;
        public static bool InvokeIsExternalStorageEmulated(Java.IO.File path) => true;
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Error(string tag, string msg)
        {
            Console.Error.WriteLine($"log: {tag} {msg}");
            return 0;
        }
    }
}

namespace Android.Media
{
    public class MediaScannerConnection : Java.Lang.Object
    {
        public interface IOnScanCompletedListener
        {
            void OnScanCompleted(string path, Android.Net.Uri uri);
        }

        public static void ScanFile(Android.Content.Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback)
        {
            foreach (var path in paths)
            {
                Console.WriteLine("media scanner: " + path);
                // The callback runs at once, on the caller's thread, whereas Android scans in the
                // background and calls back later.
                callback?.OnScanCompleted(path, Android.Net.Uri.FromFile(new Java.IO.File(path)));
            }
        }
    }
}
