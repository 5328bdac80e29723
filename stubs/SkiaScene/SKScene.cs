// Stand-in for SkiaScene: a scene that keeps a view matrix (pan, zoom, rotation) and renders through it.
using System;
using SkiaSharp;

namespace SkiaScene
{
    public interface ISKSceneRenderer
    {
        void Render(SKCanvas canvas, float angleInRadians, SKPoint center, float scale);
    }

    public interface ISKScene
    {
        SKPoint ScreenCenter { get; set; }
        void Render(SKCanvas canvas);
        SKPoint GetCanvasPointFromViewPoint(SKPoint viewPoint);
        void MoveByVector(SKPoint vector);
        void ZoomByScaleFactor(SKPoint pivot, float scaleFactor);
        void RotateByRadiansDelta(SKPoint pivot, float radiansDelta);
    }

    public class SKScene : ISKScene
    {
        private readonly ISKSceneRenderer _renderer;
        private SKMatrix _matrix = SKMatrix.CreateIdentity();

        public SKScene(ISKSceneRenderer renderer) => _renderer = renderer;

        public SKPoint ScreenCenter { get; set; }
        public float MinScale { get; set; } = 0.1f;
        public float MaxScale { get; set; } = 10f;

        private float Scale => (float)Math.Sqrt(_matrix.ScaleX * _matrix.ScaleX + _matrix.SkewY * _matrix.SkewY);
        private float Angle => (float)Math.Atan2(_matrix.SkewY, _matrix.ScaleX);

        public void MoveByVector(SKPoint vector) => _matrix = _matrix.PostConcat(SKMatrix.CreateTranslation(vector.X, vector.Y));

        public void RotateByRadiansDelta(SKPoint pivot, float radiansDelta) => _matrix = _matrix.PostConcat(SKMatrix.CreateRotation(radiansDelta, pivot.X, pivot.Y));

        public SKPoint GetCanvasPointFromViewPoint(SKPoint viewPoint) => _matrix.TryInvert(out SKMatrix inverse) ? inverse.MapPoint(viewPoint) : viewPoint;

        public void ZoomByScaleFactor(SKPoint pivot, float scaleFactor)
        {
            float f = Math.Clamp(Scale * scaleFactor, MinScale, MaxScale) / Scale;
            _matrix = _matrix.PostConcat(SKMatrix.CreateScale(f, f, pivot.X, pivot.Y));
        }

        public void Render(SKCanvas canvas)
        {
            canvas.Save();
            canvas.Concat(ref _matrix);
            _renderer.Render(canvas, Angle, GetCanvasPointFromViewPoint(ScreenCenter), Scale);
            canvas.Restore();
        }
    }
}
