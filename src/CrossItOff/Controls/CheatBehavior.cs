/*
 * Adds a tap recognizer to the view and raises CheatInvoked, with the view as sender, each time
 * the tap count reaches NumberOfTapsRequired (five by default), then starts counting again.
 */
using System;
using Xamarin.Forms;

namespace CrossItOff {
    public class CheatBehavior : Behavior<View> {
        /// <summary>
        /// Nothing resets this count on a pause, so the taps need not be quick.
        /// </summary>
        private int _taps;

        public event EventHandler CheatInvoked;

        public int NumberOfTapsRequired { get; set; } = 5;

        protected override void OnAttachedTo(View bindable) {
            base.OnAttachedTo(bindable);
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => {
                if (++_taps >= NumberOfTapsRequired) {
                    _taps = 0;
                    CheatInvoked?.Invoke(bindable, EventArgs.Empty);
                }
            };
            bindable.GestureRecognizers.Add(tap);
        }
    }
}
