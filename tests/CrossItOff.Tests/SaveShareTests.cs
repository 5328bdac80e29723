/*
 * Covers saving and sharing. Save writes the picture under Pictures/CrossItOff with the photo's
 * name, overwrites it on a second save and tells the media scanner; share hands on a file-provider
 * link to a copy that is rewritten on each share; a restart shows the last picture. When the
 * storage refuses to write, the permission alert appears and no share is sent.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SkiaSharp;
using Xunit;

namespace CrossItOff.Tests
{
    public class SaveShareTests
    {
        static readonly SKColor DarkRed = new SKColor(0x8B, 0, 0);

        static void Stroke(Phone phone, int y) => phone.Do($"touch 1 pressed 100 {y}", $"touch 1 moved 600 {y}", $"touch 1 released 600 {y}");

        [Fact]
        public void SaveWritesAndOverwritesThePictureShareHandsItOnAndARestartShowsIt()
        {
            var phone = new Phone(Phone.NewStorage());
            var saved = Path.Combine(phone.Storage, "Pictures", "CrossItOff", "w.jpg");
            phone.Do("photo " + Phone.Photo(phone.Storage, "w.jpg", SKColors.White, 400, 300), "tap OpenButton");
            Stroke(phone, 500);
            var output = phone.Do("tap SaveButton");
            Assert.Contains("ad: interstitial", output);
            // The saved file takes the photo's own name, w.jpg, so the path is known before
            // saving.
            Assert.Contains("media scanner: " + saved, output);
            Assert.True(Phone.Near(DarkRed, SKBitmap.Decode(saved).GetPixel(360, 500)));

            Stroke(phone, 700);
            phone.Do("tap SaveButton");
            // The second save replaces w.jpg rather than adding a file, and the file now holds
            // both strokes.
            Assert.Single(Directory.GetFiles(Path.GetDirectoryName(saved)));
            Assert.True(Phone.Near(DarkRed, SKBitmap.Decode(saved).GetPixel(360, 500)));
            Assert.True(Phone.Near(DarkRed, SKBitmap.Decode(saved).GetPixel(360, 700)));

            var share = Regex.Match(phone.Do("tap ShareButton"), @"share: image/\* content://com\.cytedor\.tachalo\.fileprovider/(\S+)");
            Assert.True(share.Success);
            // The part of the content link after the provider name is a path relative to the
            // storage folder.
            var shared = Path.Combine(phone.Storage, share.Groups[1].Value);
            Assert.True(Phone.Near(DarkRed, SKBitmap.Decode(shared).GetPixel(360, 700)));
            var length = new FileInfo(shared).Length;
            phone.Do("tap UndoButton", "tap UndoButton", "tap ShareButton");
            // After two undos both strokes are gone, and the test expects the plain re-shared
            // picture to be fewer bytes than before.
            Assert.True(new FileInfo(shared).Length < length);

            phone = new Phone(phone.Storage);
            // A new instance on the same storage must show the last picture with its stroke.
            Assert.True(Phone.Near(DarkRed, phone.Shot().GetPixel(360, 700)));

            phone.Do("photo " + Phone.Photo(phone.Storage, "b.jpg", SKColors.White, 400, 300), "tap CameraButton", "tap SaveButton");
            var appCopies = Path.Combine(phone.Storage, "Android/data/com.cytedor.tachalo/files/Pictures");
            // Saving a camera photo leaves no IMG_ copy in the app's Pictures folder, and the file
            // saved under CrossItOff keeps its IMG_ name.
            Assert.Empty(Directory.GetFiles(appCopies, "IMG_*"));
            Assert.Single(Directory.GetFiles(Path.GetDirectoryName(saved), "IMG_*.jpg"));
        }

        [Fact]
        public void SaveThatTheStorageRefusesAsksForThePermissions()
        {
            var phone = new Phone(Phone.NewStorage());
            // Files cannot be created under /sys/kernel, so every save into Pictures fails.
            Directory.CreateSymbolicLink(Path.Combine(phone.Storage, "Pictures"), "/sys/kernel");
            phone.Do("photo " + Phone.Photo(phone.Storage, "w.jpg", SKColors.White, 400, 300), "tap OpenButton");

            Assert.Contains("alert: : You need to accept all permissions in settings to process images [Ok]", phone.Do("tap SaveButton"));
            phone.Do("tap CameraButton", "tap SaveButton");
            // The failed save keeps the camera copy in the app's Pictures folder; a save that
            // succeeds would leave it empty, as in the test above.
            Assert.Single(Directory.GetFiles(Path.Combine(phone.Storage, "Android/data/com.cytedor.tachalo/files/Pictures"), "IMG_*"));
        }

        [Fact]
        public void ShareThatTheStorageRefusesHandsNothingOnSaysSoAndIsNotRetried()
        {
            var phone = new Phone(Phone.NewStorage());
            var appPictures = Path.Combine(phone.Storage, "Android/data/com.cytedor.tachalo/files/Pictures");
            Directory.CreateDirectory(Path.GetDirectoryName(appPictures));
            // Here only the app's own Pictures folder is unwritable, which is where share writes
            // its copy.
            Directory.CreateSymbolicLink(appPictures, "/sys/kernel");
            phone.Do("photo " + Phone.Photo(phone.Storage, "w.jpg", SKColors.White, 400, 300), "tap OpenButton");

            var output = phone.Do("tap ShareButton");
            Assert.Contains("alert: : You need to accept all permissions in settings to process images [Ok]", output);
            Assert.DoesNotContain("share:", output);
            Assert.Contains("alert: : An error ocurred [Ok]", output);
            Directory.Delete(appPictures);
            // A later tap on the canvas must not send a share, so the failed share is not tried
            // again.
            Assert.DoesNotContain("share:", phone.Do("touch 1 pressed 100 500", "touch 1 released 100 500"));
        }
    }
}
