/*
 * Bindable state for the main page. The zooming and ad-visibility flags notify on each set, while
 * DonateVisible and ColorMainWithOpacity are read from App and Settings on every get.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace CrossItOff {
    public class MainPageViewModel : INotifyPropertyChanged {
        private bool _isZooming;
        /// <summary>
        /// Ads start hidden for anyone who has ever donated; this is read once, when the view model
        /// is built.
        /// </summary>
        private bool _adsVisible = !Settings.DonatedEver;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsZooming {
            get => _isZooming;
            set { _isZooming = value; RaiseOnPropertyChange(); }
        }

        public bool AdsVisible {
            get => _adsVisible;
            set { _adsVisible = value; RaiseOnPropertyChange(); }
        }

        public bool DonateVisible => App.StoreAllowed;

        public Color ColorMainWithOpacity => Settings.ColorMainWithOpacity;

        /// <summary>
        /// The computed properties have no setter, so a change to them is announced only when some
        /// code calls this with their name.
        /// </summary>
        public void RaiseOnPropertyChange([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
