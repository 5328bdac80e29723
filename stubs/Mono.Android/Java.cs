// Stand-in for Mono.Android (Java.Lang, Java.IO, Java.Util): Java objects, files as host paths, locale.
using System;
using IOPath = System.IO.Path;

namespace Java.Lang
{
    public class Object
    {
        public Object() { }
        /// <summary>
        /// No JNI handle is kept; the reference and ownership are ignored.
        /// </summary>
        protected Object(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        private readonly string path;

        public File(string pathname) => path = pathname.Length > 1 ? pathname.TrimEnd('/') : pathname;
        public File(File parent, string child) : this(IOPath.Combine(parent.path, child)) { }
        public File(string parent, string child) : this(IOPath.Combine(parent, child)) { }

        public static string Separator => "/";
        public string AbsolutePath => IOPath.GetFullPath(path.Length > 0 ? path : ".");
        public File ParentFile => IOPath.GetDirectoryName(AbsolutePath) is string parent ? new File(parent) : null;
        public bool Exists() => System.IO.File.Exists(path) || System.IO.Directory.Exists(path);
        public override string ToString() => path;

        public bool Delete()
        {
            try
            {
                if (System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.Delete(path);
                    return true;
                }
                if (!System.IO.File.Exists(path))
                {
                    return false;
                }
                System.IO.File.Delete(path);
                return true;
            }
            catch (System.IO.IOException)
            {
                return false;
            }
        }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        /// <summary>
        /// The language is ignored; only the upper-cased country is stored.
        /// </summary>
        public Locale(string language, string country) => Country = (country ?? "").ToUpperInvariant();

        public string Country { get; }

        internal static Locale FromTag(string tag)
        {
            var parts = tag.Split('-', '_');
            return new Locale(parts[0], parts.Length > 1 ? parts[1] : "");
        }
    }
}
