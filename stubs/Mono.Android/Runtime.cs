// Stand-in for Mono.Android (Android.Runtime): JNI ownership, and the phone itself (storage root, settings, installed manifest).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1
    }

    internal static class Phone
    {
        private static readonly XNamespace A = "http://schemas.android.com/apk/res/android";

        public static string Setting(string name, string fallback)
        {
            var value = System.Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public static string StorageRoot => Directory.CreateDirectory(Path.GetFullPath(
            Setting("ANDROID_STORAGE", Path.Combine(Path.GetTempPath(), "androidhost", "storage")))).FullName;

        public static string Dir(params string[] parts) =>
            Directory.CreateDirectory(Path.Combine(parts.Where(p => !string.IsNullOrEmpty(p)).Prepend(StorageRoot).ToArray())).FullName;

        private static readonly Lazy<XElement> InstalledManifest = new Lazy<XElement>(() =>
        {
            var file = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            return File.Exists(file) ? XDocument.Load(file).Root : new XElement("manifest");
        });

        private static XElement Manifest => InstalledManifest.Value;

        public static string PackageName => (string)Manifest.Attribute("package") ?? "app";

        public static bool HasPermission(string name) => Manifest.Elements("uses-permission").Any(e => (string)e.Attribute(A + "name") == name);

        public static bool HasAuthority(string authority) => Manifest.Descendants("provider")
            .SelectMany(p => ((string)p.Attribute(A + "authorities") ?? "").Split(';'))
            .Any(a => a.Trim().Replace("${applicationId}", PackageName) == authority);
    }
}
