// Stand-in for Mono.Android (Android.Views): keys, views with touch events and motion events that carry every finger down.
using System;

namespace Android.Views
{
    public enum Keycode
    {
        Back = 4
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1
    }

    public class KeyEvent : Java.Lang.Object
    {
        /// <summary>
        /// Both arguments are ignored, unlike Android's KeyEvent, which keeps the action and key
        /// code.
        /// </summary>
        public KeyEvent(KeyEventActions action, Keycode code) { }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        PointerDown = 5,
        PointerUp = 6
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        private readonly int[] pointerIds;
        private readonly float[] xs;
        private readonly float[] ys;

        private MotionEvent(MotionEventActions action, int[] pointerIds, float[] xs, float[] ys)
        {
            Action = action;
            this.pointerIds = pointerIds;
            this.xs = xs;
            this.ys = ys;
        }

        /// <summary>
        /// The down and event times are dropped, unlike Android's MotionEvent, which keeps them for
        /// its time getters.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, int[] pointerIds, float[] xs, float[] ys) => new MotionEvent(action, pointerIds, xs, ys);
        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => (MotionEventActions)((int)Action & 0xff);
        public int ActionIndex => ((int)Action >> 8) & 0xff;
        public int PointerCount => pointerIds.Length;
        public int GetPointerId(int pointerIndex) => pointerIds[pointerIndex];
        public float GetX(int pointerIndex) => xs[pointerIndex];
        public float GetY(int pointerIndex) => ys[pointerIndex];
    }

    public class View : Java.Lang.Object
    {
        public View(Android.Content.Context context) => Context = context;

        public Android.Content.Context Context { get; }
        public event EventHandler<TouchEventArgs> Touch;

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            var args = new TouchEventArgs(false, e);
            Touch?.Invoke(this, args);
            return args.Handled;
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Android.Content.Context context) : base(context) { }
    }
}
