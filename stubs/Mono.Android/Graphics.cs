// Stand-in for Mono.Android (Android.Graphics): Bitmap and BitmapFactory over SkiaSharp.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        private readonly SKBitmap bitmap;

        internal Bitmap(SKBitmap bitmap) => this.bitmap = bitmap;

        public sealed class CompressFormat : Java.Lang.Object
        {
            public static readonly CompressFormat Jpeg = new CompressFormat(SKEncodedImageFormat.Jpeg);
            public static readonly CompressFormat Png = new CompressFormat(SKEncodedImageFormat.Png);

            private CompressFormat(SKEncodedImageFormat format) => Format = format;

            internal SKEncodedImageFormat Format { get; }
        }

        /// <summary>
        /// A quality outside 0 to 100 is clamped here, where Android throws.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using var data = bitmap.Encode(format.Format, Math.Clamp(quality, 0, 100));
            data?.SaveTo(stream);
            return data != null;
        }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeStream(Stream stream)
        {
            var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            using var codec = SKCodec.Create(SKData.CreateCopy(bytes.ToArray()));
            return codec == null ? null : new Bitmap(SKBitmap.Decode(codec));
        }
    }
}
