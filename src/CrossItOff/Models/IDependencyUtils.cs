/*
 * Contract for platform services used by shared code: permissions, a region from the device
 * language or network, reading, saving, sharing and deleting image files, and loading a Skia
 * typeface from a font asset.
 */
using System.Globalization;
using System.IO;
using SkiaSharp;

namespace CrossItOff.Models {
    public interface IDependencyUtils {
        void CheckAppPermissions();
        RegionInfo GetDeviceLanguage();
        RegionInfo GetNetworkCountry();
        Stream GetImageStreamFromPath(string path);
        string Save(Stream stream, FileLocation location, string filePath = null);
        void Share(Stream image);
        void DeleteFile(string path);
        void DeleteCameraShot(string source);
        SKTypeface GetSkiaTypefaceFromAssetFont(string fileName);
    }
}
