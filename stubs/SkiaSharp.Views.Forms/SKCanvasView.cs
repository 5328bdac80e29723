// Stand-in for SkiaSharp.Views.Forms: a canvas view that paints onto a real SKSurface of its size in pixels, on the main thread.
using System;
using SkiaSharp;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : View
    {
        bool _pending;

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>
        /// Stored only; this view has no touch event to raise.
        /// </summary>
        public bool EnableTouchEvents { get; set; }

        public SKSize CanvasSize => Width <= 0 || Height <= 0 ? SKSize.Empty
            : new SKSize((float)(Width * Device.Info.ScalingFactor), (float)(Height * Device.Info.ScalingFactor));

        /// <summary>
        /// LastFrame is not part of SkiaSharp; it keeps the last painted surface as an image.
        /// </summary>
        public SKImage LastFrame { get; private set; }

        public void InvalidateSurface()
        {
            lock (this)
            {
                if (_pending)
                {
                    return;
                }
                _pending = true;
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                lock (this)
                {
                    _pending = false;
                }
                var size = CanvasSize;
                if (size.IsEmpty)
                {
                    return;
                }
                var info = new SKImageInfo((int)size.Width, (int)size.Height);
                using var surface = SKSurface.Create(info);
                PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
                LastFrame = surface.Snapshot();
            });
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }
    }

    public static class Extensions
    {
        public static SKColor ToSKColor(this Color color) =>
            new SKColor((byte)Math.Round(color.R * 255), (byte)Math.Round(color.G * 255), (byte)Math.Round(color.B * 255), (byte)Math.Round(color.A * 255));

        public static SKPoint ToSKPoint(this Point point) => new SKPoint((float)point.X, (float)point.Y);
    }
}
