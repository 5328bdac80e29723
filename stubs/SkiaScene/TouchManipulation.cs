// Stand-in for SkiaScene.TouchManipulation: touch gestures applied to a scene, invalidation throttled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SkiaSharp;
using TouchTracking;

namespace SkiaScene.TouchManipulation
{
    public enum TouchManipulationMode { None, PanOnly, IsotropicScale, AnisotropicScale, ScaleRotate, ScaleDualRotate }

    public class PanEventArgs : EventArgs
    {
        public SKPoint PreviousPoint { get; set; }
        public SKPoint NewPoint { get; set; }
    }

    public class PinchEventArgs : PanEventArgs
    {
        public SKPoint PivotPoint { get; set; }
    }

    public class TapEventArgs : EventArgs
    {
        public SKPoint ViewPoint { get; set; }
    }

    public interface ITouchGestureRecognizer
    {
        event EventHandler<PanEventArgs> OnPan;
        event EventHandler<PinchEventArgs> OnPinch;
        event EventHandler<TapEventArgs> OnSingleTap;
        event EventHandler<TapEventArgs> OnDoubleTap;
        void ProcessTouchEvent(long id, TouchActionType type, SKPoint location);
    }

    public class TouchGestureRecognizer : ITouchGestureRecognizer
    {
        private readonly Dictionary<long, SKPoint> _fingers = new Dictionary<long, SKPoint>();
        private SKPoint _pressPoint, _lastTapPoint;
        private bool _tapPossible;
        private long _lastTapTime = long.MinValue / 2;

        public event EventHandler<PanEventArgs> OnPan;
        public event EventHandler<PinchEventArgs> OnPinch;
        public event EventHandler<TapEventArgs> OnSingleTap;
        public event EventHandler<TapEventArgs> OnDoubleTap;

        public void ProcessTouchEvent(long id, TouchActionType type, SKPoint location)
        {
            if (type == TouchActionType.Pressed)
            {
                _fingers[id] = location;
                _tapPossible = _fingers.Count == 1;
                _pressPoint = location;
            }
            else if (type == TouchActionType.Moved && _fingers.TryGetValue(id, out SKPoint previous))
            {
                _fingers[id] = location;
                _tapPossible &= SKPoint.Distance(_pressPoint, location) <= 10;
                if (_fingers.Count == 1)
                {
                    OnPan?.Invoke(this, new PanEventArgs { PreviousPoint = previous, NewPoint = location });
                }
                else
                {
                    OnPinch?.Invoke(this, new PinchEventArgs { PreviousPoint = previous, NewPoint = location, PivotPoint = _fingers.First(f => f.Key != id).Value });
                }
            }
            else if (type == TouchActionType.Released || type == TouchActionType.Cancelled)
            {
                if (_fingers.Remove(id) && _tapPossible && _fingers.Count == 0 && type == TouchActionType.Released)
                {
                    long now = Environment.TickCount64;
                    bool isDouble = now - _lastTapTime <= 400 && SKPoint.Distance(_lastTapPoint, location) <= 40;
                    _lastTapTime = isDouble ? long.MinValue / 2 : now;
                    _lastTapPoint = location;
                    OnSingleTap?.Invoke(this, new TapEventArgs { ViewPoint = location });
                    if (isDouble)
                    {
                        OnDoubleTap?.Invoke(this, new TapEventArgs { ViewPoint = location });
                    }
                }
                _tapPossible &= type == TouchActionType.Released;
            }
        }
    }

    public interface ISceneGestureResponder
    {
        TouchManipulationMode TouchManipulationMode { get; set; }
        int MaxFramesPerSecond { get; set; }
        float DoubleTapScaleFactor { get; set; }
        void StartResponding();
        void StopResponding();
    }

    public class SceneGestureRenderingResponder : ISceneGestureResponder
    {
        private readonly Action _invalidate;
        private readonly ISKScene _scene;
        private readonly ITouchGestureRecognizer _recognizer;
        private readonly object _lock = new object();
        private long _last = long.MinValue / 2;
        private bool _pending;

        public SceneGestureRenderingResponder(Action invalidateAction, ISKScene scene, ITouchGestureRecognizer recognizer) => (_invalidate, _scene, _recognizer) = (invalidateAction, scene, recognizer);

        public TouchManipulationMode TouchManipulationMode { get; set; } = TouchManipulationMode.ScaleRotate;
        public int MaxFramesPerSecond { get; set; } = 30;
        public float DoubleTapScaleFactor { get; set; } = 2f;

        public void StartResponding()
        {
            _recognizer.OnPan += Pan;
            _recognizer.OnPinch += Pinch;
            _recognizer.OnDoubleTap += DoubleTap;
        }

        public void StopResponding()
        {
            _recognizer.OnPan -= Pan;
            _recognizer.OnPinch -= Pinch;
            _recognizer.OnDoubleTap -= DoubleTap;
        }

        private void Pan(object sender, PanEventArgs e)
        {
            if (TouchManipulationMode != TouchManipulationMode.None)
            {
                _scene.MoveByVector(e.NewPoint - e.PreviousPoint);
                Invalidate();
            }
        }

        private void Pinch(object sender, PinchEventArgs e)
        {
            var before = e.PreviousPoint - e.PivotPoint;
            var after = e.NewPoint - e.PivotPoint;
            if (TouchManipulationMode <= TouchManipulationMode.PanOnly || before.Length == 0 || after.Length == 0)
            {
                return;
            }
            _scene.ZoomByScaleFactor(e.PivotPoint, after.Length / before.Length);
            if (TouchManipulationMode >= TouchManipulationMode.ScaleRotate)
            {
                _scene.RotateByRadiansDelta(e.PivotPoint, (float)(Math.Atan2(after.Y, after.X) - Math.Atan2(before.Y, before.X)));
            }
            Invalidate();
        }

        private void DoubleTap(object sender, TapEventArgs e)
        {
            if (TouchManipulationMode != TouchManipulationMode.None)
            {
                _scene.ZoomByScaleFactor(e.ViewPoint, DoubleTapScaleFactor);
                Invalidate();
            }
        }

        private void Invalidate()
        {
            long wait;
            lock (_lock)
            {
                if (_pending)
                {
                    return;
                }
                _pending = true;
                wait = _last + (MaxFramesPerSecond > 0 ? 1000 / MaxFramesPerSecond : 0) - Environment.TickCount64;
            }
            if (wait > 0)
            {
                Task.Delay((int)wait).ContinueWith(t => Fire());
            }
            else
            {
                Fire();
            }
        }

        private void Fire()
        {
            lock (_lock)
            {
                _pending = false;
                _last = Environment.TickCount64;
            }
            _invalidate();
        }
    }
}
