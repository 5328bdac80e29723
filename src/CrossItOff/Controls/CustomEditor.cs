/*
 * Subclass of Editor that calls InvalidateMeasure on every text change and whenever Refresh is
 * called.
 */
using Xamarin.Forms;

namespace CrossItOff.Controls {
    class CustomEditor : Editor {
        public CustomEditor() {
            this.TextChanged += (s, e) => this.InvalidateMeasure();
        }

        public void Refresh() {
            this.InvalidateMeasure();
        }
    }
}
