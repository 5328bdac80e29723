// Stand-in for Xam.Plugin.Media (Plugin.Media.Abstractions): options, the media file and the IMedia contract.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full,
        Custom,
        MaxWidthHeight
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public int CompressionQuality { get; set; } = 100;
        public bool SaveToAlbum { get; set; }
    }

    public class MediaFile
    {
        private readonly Func<Stream> streamGetter;
        private readonly Func<Stream> streamGetterForExternalStorage;

        public MediaFile(string path, Func<Stream> streamGetter, Func<Stream> streamGetterForExternalStorage = null)
        {
            Path = path;
            this.streamGetter = streamGetter;
            this.streamGetterForExternalStorage = streamGetterForExternalStorage ?? streamGetter;
        }

        public string Path { get; }
        public Stream GetStream() => streamGetter();
        public Stream GetStreamWithImageRotatedForExternalStorage() => streamGetterForExternalStorage();
    }

    public interface IMedia
    {
        Task<bool> Initialize();
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default);
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default);
    }
}
