// Stand-in for Mono.Android (Android.Content.PM, Android.Content.Res, Android.Telephony, Android.Net, AndroidX.Core.Content, Android.Manifest): permissions, resources, uris.
using System;
using System.IO;
using System.Linq;
using Android.Runtime;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public class PackageManager : Java.Lang.Object
    {
        public Permission CheckPermission(string permName, string pkgName) =>
            pkgName == Phone.PackageName && Phone.HasPermission(permName) ? Permission.Granted : Permission.Denied;
    }
}

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
        /// <summary>
        /// The locale comes from Phone.Setting rather than the device configuration.
        /// </summary>
        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.FromTag(Phone.Setting("ANDROID_LOCALE", "en-US"));
    }

    public class Resources : Java.Lang.Object
    {
        public Configuration Configuration { get; } = new Configuration();
    }

    public class AssetManager : Java.Lang.Object
    {
        /// <summary>
        /// Reads from an Assets folder beside the running program instead of the app package.
        /// </summary>
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
    }
}

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        public string NetworkCountryIso => Phone.Setting("ANDROID_NETWORK_COUNTRY", "").ToLowerInvariant();
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string text;

        private Uri(string uriString) => text = uriString;

        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + Encode(file.AbsolutePath));
        internal static string Encode(string path) => string.Join("/", path.Split('/').Select(System.Uri.EscapeDataString));
        internal string Scheme => text.Contains("://") ? text.Substring(0, text.IndexOf("://")) : "";
        internal string Authority => Scheme == "file" ? "" : Rest.Split('/')[0];
        /// <summary>
        /// Query and fragment are not split off, so they stay in the path, unlike Android's
        /// getPath.
        /// </summary>
        internal string Path => System.Uri.UnescapeDataString(Rest.Substring(Authority.Length));
        private string Rest => text.Substring(Scheme.Length + 3);
        public override string ToString() => text;
    }
}

namespace AndroidX.Core.Content
{
    public class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file)
        {
            if (!Phone.HasAuthority(authority))
            {
                throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
            }
            // The uri path is the file's path relative to Phone.StorageRoot; there is no leading
            // segment naming a configured root, as Android's FileProvider adds.
            var relative = Path.GetRelativePath(Phone.StorageRoot, file.AbsolutePath);
            if (relative.StartsWith("..") || Path.IsPathRooted(relative))
            {
                throw new ArgumentException("Failed to find configured root that contains " + file.AbsolutePath);
            }
            return Android.Net.Uri.Parse($"content://{authority}/{Android.Net.Uri.Encode(relative)}");
        }
    }
}
