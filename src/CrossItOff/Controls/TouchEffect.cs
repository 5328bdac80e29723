/*
 * Shared half of the touch effect. It names the platform effect to resolve and re-raises each
 * touch passed to OnTouchAction as TouchAction.
 */
using TouchTracking;
using Xamarin.Forms;

namespace CrossItOff {
    public class TouchEffect : RoutingEffect {
        public event TouchActionEventHandler TouchAction;

        public TouchEffect() : base("CrossItOff.TouchEffect") {
        }

        public bool Capture { set; get; }

        public void OnTouchAction(Element element, TouchActionEventArgs args) {
            TouchAction?.Invoke(element, args);
        }
    }
}
