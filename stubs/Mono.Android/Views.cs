// Stand-in for Mono.Android (Android.Views): keys, views with touch events and one-finger motion events.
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
        private readonly int pointerId;

        private MotionEvent(MotionEventActions action, int pointerId, float x, float y)
        {
            Action = action;
            this.pointerId = pointerId;
            X = x;
            Y = y;
        }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(action, 0, x, y);
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, int pointerId, float x, float y) => new MotionEvent(action, pointerId, x, y);
        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => (MotionEventActions)((int)Action & 0xff);
        public int ActionIndex => 0;
        public int PointerCount => 1;
        public float X { get; }
        public float Y { get; }
        public int GetPointerId(int pointerIndex) => pointerId;
        public float GetX(int pointerIndex) => X;
        public float GetY(int pointerIndex) => Y;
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
