// Stand-in for Mono.Android (Android.Content): context (storage dirs, services, sharing), intents, content resolver.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string TelephonyService = "phone";

        public string PackageName => Phone.PackageName;
        public Context ApplicationContext => Android.App.Application.Context;
        public PackageManager PackageManager => new PackageManager();
        public ContentResolver ContentResolver => new ContentResolver();
        public Resources Resources => new Resources();
        public AssetManager Assets => new AssetManager();
        public Java.IO.File FilesDir => new Java.IO.File(Phone.Dir("data", "data", PackageName, "files"));
        public Java.IO.File GetExternalFilesDir(string type) => new Java.IO.File(Phone.Dir("Android", "data", PackageName, "files", type));
        public Java.IO.File[] GetExternalFilesDirs(string type) => new[] { GetExternalFilesDir(type) };
        /// <summary>
        /// Any service but telephony gives null here, unlike Android.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name == TelephonyService ? new Android.Telephony.TelephonyManager() : null;

        /// <summary>
        /// Starts no activity: only a send intent, or a chooser wrapping one, is printed, and any
        /// other intent is ignored.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            var shown = intent.Action == Intent.ActionChooser ? intent.GetExtra(Intent.ExtraIntent) as Intent : intent;
            if (shown?.Action == Intent.ActionSend)
            {
                Console.WriteLine($"share: {shown.Type} {shown.GetExtra(Intent.ExtraStream)}");
            }
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        GrantWriteUriPermission = 0x2
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        private readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent(string action) => Action = action;

        public string Action { get; }
        public string Type { get; private set; }
        internal object GetExtra(string name) => extras.GetValueOrDefault(name);

        /// <summary>
        /// The flags are ignored and never stored on the intent.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags) => this;

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, Android.Net.Uri value)
        {
            extras[name] = value;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.extras[ExtraIntent] = target;
            return chooser;
        }
    }

    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>
        /// Only file uris and content uris of authorities that Phone.HasAuthority accepts can be
        /// opened; others throw instead of reaching a content provider.
        /// </summary>
        public Stream OpenInputStream(Android.Net.Uri uri) => uri.Scheme switch
        {
            "file" => File.OpenRead(uri.Path),
            "content" when Phone.HasAuthority(uri.Authority) => File.OpenRead(Path.Combine(Phone.StorageRoot, uri.Path.TrimStart('/'))),
            _ => throw new FileNotFoundException("No content provider: " + uri)
        };
    }
}
