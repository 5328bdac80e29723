/*
 * Turns native Android touches into the shared touch events. When attached, it looks up the shared
 * TouchEffect on the same Forms view and, if there is one, listens to the native container's Touch
 * event. OnTouch maps each motion event to Pressed, Moved, Released or Cancelled arguments in
 * density-independent units. It passes them to the shared effect's OnTouchAction, which raises
 * TouchAction, and then marks the native event handled.
 */
using Android.Views;
using System.Linq;
using TouchTracking;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ResolutionGroupName("CrossItOff")]
[assembly: ExportEffect(typeof(CrossItOff.Droid.TouchEffect), "TouchEffect")]

namespace CrossItOff.Droid
{
	public class TouchEffect : PlatformEffect
	{
		private CrossItOff.TouchEffect touchEffect;

		protected override void OnAttached()
		{
			touchEffect = (CrossItOff.TouchEffect)(Element as Xamarin.Forms.View).Effects.FirstOrDefault(e => e is CrossItOff.TouchEffect);
			if (touchEffect != null)
			{
				Container.Touch += OnTouch;
			}
		}

		protected override void OnDetached()
		{
			Container.Touch -= OnTouch;
		}

		private void OnTouch(object sender, Android.Views.View.TouchEventArgs args)
		{
			var motionEvent = args.Event;
			int pointerIndex = motionEvent.ActionIndex;
			int id = motionEvent.GetPointerId(pointerIndex);
			// Raw coordinates are pixels, and dividing by density gives Forms units, so pixel
			// (300, 120) at density 2 becomes (150, 60).
			double density = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density;
			var point = new Point(motionEvent.GetX(pointerIndex) / density, motionEvent.GetY(pointerIndex) / density);

			switch (motionEvent.ActionMasked)
			{
				case MotionEventActions.Down:
				case MotionEventActions.PointerDown:
					touchEffect.OnTouchAction(Element, new TouchActionEventArgs(id, TouchActionType.Pressed, point, true));
					break;
				case MotionEventActions.Move:
					// A move event carries every finger that is down, so each pointer is reported
					// with its own ID and position.
					for (pointerIndex = 0; pointerIndex < motionEvent.PointerCount; pointerIndex++)
					{
						point = new Point(motionEvent.GetX(pointerIndex) / density, motionEvent.GetY(pointerIndex) / density);
						touchEffect.OnTouchAction(Element, new TouchActionEventArgs(motionEvent.GetPointerId(pointerIndex), TouchActionType.Moved, point, true));
					}
					break;
				case MotionEventActions.Up:
				case MotionEventActions.PointerUp:
					touchEffect.OnTouchAction(Element, new TouchActionEventArgs(id, TouchActionType.Released, point, false));
					break;
				case MotionEventActions.Cancel:
					for (pointerIndex = 0; pointerIndex < motionEvent.PointerCount; pointerIndex++)
					{
						point = new Point(motionEvent.GetX(pointerIndex) / density, motionEvent.GetY(pointerIndex) / density);
						touchEffect.OnTouchAction(Element, new TouchActionEventArgs(motionEvent.GetPointerId(pointerIndex), TouchActionType.Cancelled, point, false));
					}
					break;
			}
			args.Handled = true;
		}
	}
}
