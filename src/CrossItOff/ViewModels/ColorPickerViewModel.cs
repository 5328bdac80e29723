/*
 * View model for the color picker. It reads and writes the color and opacity directly through
 * Settings. InitialColor and InitialOpacity must be set before editing so that Cancel can restore
 * both.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace CrossItOff {
    public class ColorPickerViewModel : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        public Color InitialColor { get; set; }
        public double InitialOpacity { get; set; }

        public Color ColorMain => Settings.ColorMain;

        public double Opacity {
            get => Settings.Opacity;
            set { Settings.Opacity = value; RaiseOnPropertyChange(); }
        }

        public void Cancel() {
            // Opacity goes through its own setter, which raises its notice. ColorMain has no
            // setter, so its notice is raised by hand after Settings changes.
            Settings.ColorMain = InitialColor;
            Opacity = InitialOpacity;
            RaiseOnPropertyChange(nameof(ColorMain));
        }

        private void RaiseOnPropertyChange([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
