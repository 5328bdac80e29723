/*
 * Portrait-only launcher activity that starts the Xamarin.Forms app. OnCreate stores itself in
 * Instance, sets the tab and toolbar layouts, and initializes Essentials, the popup plugin and
 * Forms before loading App. For users who have never donated, it also starts the Mobile Ads SDK
 * and preloads the interstitial and rewarded ads. Permission results are passed to Essentials, and
 * the Back key closes open popups or sends the app to the background.
 */
using Android.App;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.Media;
using Rg.Plugins.Popup;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace CrossItOff.Droid
{
    [Activity(Label = "@string/app_name",
               Theme = "@style/MainTheme",
               MainLauncher = true,
               ScreenOrientation = ScreenOrientation.Portrait,
               ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : FormsAppCompatActivity
    {
		public static MainActivity Instance;

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            Instance = this;

            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);
            global::Xamarin.Essentials.Platform.Init(this, bundle);

            Popup.Init(this, bundle);
            Forms.Init(this, bundle);
            LoadApplication(new App());
            // Donors skip ad setup entirely; the ShowAd methods also check DonatedEver on every
            // call.
            if(!Settings.DonatedEver)
            { 
                MobileAds.Initialize(ApplicationContext, Common.AdMobKey);
                AdInterstitial.Initialize();
                AdRewarded.Initialize();
            }
        }

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
		{
			global::Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}

		public override bool OnKeyDown(Android.Views.Keycode keyCode, Android.Views.KeyEvent e)
        {
            try
            {
                if (keyCode == Android.Views.Keycode.Back)
                {
                    // When a popup handled Back, all popups are closed and the key is reported as
                    // not handled. Otherwise MoveTaskToBack(true) sends the whole task to the
                    // background, and the base key handler still runs.
                    if (Rg.Plugins.Popup.Popup.SendBackPressed(base.OnBackPressed))
                    {
                        App.CloseAllPopup();
                        return false;
                    }
                    else
                    {
                        MoveTaskToBack(true);
                    }
                }
                return base.OnKeyDown(keyCode, e);
            }
            catch (System.Exception ex)
            {
                // Errors are logged and the key is reported as handled, so the exception does not
                // escape the activity.
                Android.Util.Log.Error("CrossItOff", ex.ToString());
                return true;
            }
        }

        protected override void OnSaveInstanceState(Android.OS.Bundle outState)
        {
            base.OnSaveInstanceState(outState);
        }
    }
}
