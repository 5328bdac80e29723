// Stand-in for Xam.Plugin.Media (Plugin.Media): the camera and gallery offer the photo that the device holds.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using SkiaSharp;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new DeviceMedia();
        public static string DevicePhotoPath { get; set; }
    }

    internal sealed class DeviceMedia : IMedia
    {
        public Task<bool> Initialize() => Task.FromResult(true);

        /// <summary>
        /// No camera opens: the held photo is resized and saved as a new JPEG in the app's Pictures
        /// folder. With no photo held, this returns null. SaveToAlbum is ignored.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default)
        {
            var bytes = HeldPhoto(options.PhotoSize, options.CompressionQuality);
            if (bytes == null)
            {
                return Task.FromResult<MediaFile>(null);
            }
            var dir = Android.App.Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures).AbsolutePath;
            var name = $"IMG_{DateTime.Now:yyyyMMdd_HHmmss}";
            var path = Path.Combine(dir, name + ".jpg");
            for (var i = 1; File.Exists(path); i++)
            {
                path = Path.Combine(dir, $"{name}_{i}.jpg");
            }
            File.WriteAllBytes(path, bytes);
            return Task.FromResult(new MediaFile(path, () => File.OpenRead(path)));
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default)
        {
            var path = CrossMedia.DevicePhotoPath;
            options ??= new PickMediaOptions();
            var bytes = HeldPhoto(options.PhotoSize, options.CompressionQuality);
            return Task.FromResult(bytes == null ? null : new MediaFile(path, () => new MemoryStream(bytes, false)));
        }

        private static byte[] HeldPhoto(PhotoSize photoSize, int quality)
        {
            var path = CrossMedia.DevicePhotoPath;
            if (path == null || !File.Exists(path))
            {
                return null;
            }
            using var photo = SKBitmap.Decode(path) ?? throw new InvalidDataException("Not a photo: " + path);
            // Custom and MaxWidthHeight stay at full size here, unlike the real plugin.
            var scale = photoSize switch { PhotoSize.Small => 0.25, PhotoSize.Medium => 0.5, PhotoSize.Large => 0.75, _ => 1.0 };
            var size = new SKImageInfo(Math.Max(1, (int)Math.Round(photo.Width * scale)), Math.Max(1, (int)Math.Round(photo.Height * scale)));
            using var resized = photo.Resize(size, SKFilterQuality.High);
            using var data = resized.Encode(SKEncodedImageFormat.Jpeg, Math.Clamp(quality, 0, 100));
            return data.ToArray();
        }
    }
}
