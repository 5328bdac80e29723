/*
 * Exposes app settings as static properties backed by Xamarin.Essentials Preferences. Every get
 * reads from storage and every set writes to it straight away, so nothing is cached. Each getter
 * passes the default that applies when no value has been stored. Date getters convert the stored
 * value to local time. Colors are stored as hex strings, and the font is stored by its name and
 * looked up again in FontPicker.Fonts on each read.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CrossItOff {
    public static class Settings {
        const string LastPhotoPathKey = "lastphotopath_key";
        public static bool DonatedEver {
            get => Preferences.Get("donate_key", false);
            set => Preferences.Set("donate_key", value);
        }
        public static bool ZoomEver {
            get => Preferences.Get("ZoomEverKey", false);
            set => Preferences.Set("ZoomEverKey", value);
        }
        public static bool WriteEver {
            get => Preferences.Get("WriteEverKey", false);
            set => Preferences.Set("WriteEverKey", value);
        }

        /// <summary>
        /// This field has no initializer, so it holds null, which makes null the default for
        /// LastPhotoPath.
        /// </summary>
        static readonly string LastPhotoPathDefault;
        public static DateTime DateAskReview {
            // A MinValue default means a date that was never set reads as the earliest possible
            // date.
            get => Preferences.Get("date_ask_review_key", DateTime.MinValue).ToLocalTime();
            set => Preferences.Set("date_ask_review_key", value);
        }

        public static DateTime DateAskDonate {
            get => Preferences.Get("date_ask_donate_key", DateTime.MinValue).ToLocalTime();
            set => Preferences.Set("date_ask_donate_key", value);
        }

        public static DateTime DateUnlockFeature {
            // Unlike the other dates, this defaults to DateTime.Now, so until it is set, each read
            // returns the current time.
            get => Preferences.Get("DateUnlockFeature", DateTime.Now).ToLocalTime();
            set => Preferences.Set("DateUnlockFeature", value);
        }

        public static DateTime LastAdShowed {
            get => Preferences.Get("LastAdShowedKey", DateTime.MinValue).ToLocalTime();
            set => Preferences.Set("LastAdShowedKey", value);
        }

        public static bool VeryFirstLoad {
            get => Preferences.Get("VeryFirstLoadKey", true);
            set => Preferences.Set("VeryFirstLoadKey", value);
        }

        public static string LastPhotoPath {
            get => Preferences.Get(LastPhotoPathKey, LastPhotoPathDefault);
            set => Preferences.Set(LastPhotoPathKey, value);
        }

        public static FontPick SelectedFontPick {
            get {
                string name = Preferences.Get("fontFamilyKey", "sans-serif");
                // The sans-serif default only applies when no name has ever been stored. A stored
                // name that no entry in Fonts has will find no match.
                return FontPicker.Fonts.Find((p) => p.Name == name);
            }

            // Only the name is stored, so the value passed in must not be null.
            set => Preferences.Set("fontFamilyKey", value.Name);
        }

        public static string LastGalleryPickedPath {
            get => Preferences.Get("LastGalleryPickedPath", null);
            set => Preferences.Set("LastGalleryPickedPath", value);
        }

        public static string LastPhotoTakenPath {
            get => Preferences.Get("LastPhotoTakenPath", null);
            set => Preferences.Set("LastPhotoTakenPath", value);
        }

        public static bool CurrentImageIsFromGallery {
            get => Preferences.Get("CurrentImageIsFromGallery", false);
            set => Preferences.Set("CurrentImageIsFromGallery", value);
        }

        /// <summary>
        /// Multiplies ColorMain's alpha by Opacity. For example, an opacity of 0.5 gives a color
        /// that is half as opaque.
        /// </summary>
        public static Color ColorMainWithOpacity => ColorMain.MultiplyAlpha(Opacity);

        public static Color ColorMain {
            // The color is stored as a hex string and parsed back with FromHex. The default,
            // Common.DarkRed, is written in the same hex form.
            get => Color.FromHex(Preferences.Get("colorMainKey", Common.DarkRed.ToHexString(true)));
            set => Preferences.Set("colorMainKey", value.ToHexString(true));
        }

        public static int Thickness {
            get => Preferences.Get("thicknessKey", 10);
            set => Preferences.Set("thicknessKey", value);
        }

        public static double Opacity {
            get => Preferences.Get("colorOpacity", 1.0);
            set => Preferences.Set("colorOpacity", value);
        }

        public static double TextSize {
            get => Preferences.Get("textSizeKey", 18.0);
            set => Preferences.Set("textSizeKey", value);
        }
    }
}
