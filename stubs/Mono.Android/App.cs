// Stand-in for Mono.Android (Android.App): the application context, activities and how the device starts them.
using System;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        public bool IsFinishing { get; private set; }
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        internal void PerformCreate(Bundle icicle) => OnCreate(icicle);
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;
        /// <summary>
        /// Finish only sets IsFinishing; the activity is not destroyed.
        /// </summary>
        public virtual void OnBackPressed() => Finish();
        public virtual void Finish() => IsFinishing = true;

        /// <summary>
        /// Answers at once through OnRequestPermissionsResult with the current checks; no
        /// permission dialog is shown and nothing is granted.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => PackageManager.CheckPermission(p, PackageName)).ToArray());

        public bool MoveTaskToBack(bool nonRoot)
        {
            Console.WriteLine("background: " + PackageName);
            return true;
        }
    }

    public class Instrumentation : Java.Lang.Object
    {
        public void CallActivityOnCreate(Activity activity, Bundle icicle) => activity.PerformCreate(icicle);
    }
}
