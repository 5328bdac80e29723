/*
 * Checks that a gallery photo and a camera photo are drawn across the full 720-pixel canvas width,
 * that the camera photo's copy in the app's Pictures folder is half the size of the source, and
 * that a camera request with no photo changes nothing and raises no alert.
 */
using System.IO;
using SkiaSharp;
using Xunit;

namespace CrossItOff.Tests
{
    public class PhotoTests
    {
        [Fact]
        public void GalleryAndCameraPhotosFillTheCanvasWidth()
        {
            var phone = new Phone(Phone.NewStorage());
            var a = Phone.Photo(phone.Storage, "a.jpg", SKColors.Blue, 400, 300);
            var b = Phone.Photo(phone.Storage, "b.jpg", SKColors.Lime, 300, 400);

            phone.Do("photo " + a, "tap OpenButton");
            var shot = phone.Shot();
            Assert.Equal(720, shot.Width);
            // Pixels 2 and 717 sit at both edges of the 720-wide shot, so the 400-wide photo must
            // be scaled to the full width; (360,360) must stay transparent.
            Assert.True(Phone.Near(SKColors.Blue, shot.GetPixel(2, 640)));
            Assert.True(Phone.Near(SKColors.Blue, shot.GetPixel(717, 640)));
            Assert.Equal(0, shot.GetPixel(360, 360).Alpha);
            Assert.DoesNotContain("#ContentViewDescription", phone.Do("screen"));

            phone.Do("photo " + b, "tap CameraButton");
            Assert.True(Phone.Near(SKColors.Lime, phone.Shot().GetPixel(2, 200)));
            var copies = Directory.GetFiles(Path.Combine(phone.Storage, "Android/data/com.cytedor.tachalo/files/Pictures"), "IMG_*.jpg");
            var copy = SKBitmap.Decode(Assert.Single(copies));
            // A 300 by 400 source gives a 150 by 200 copy, exactly half on each side.
            Assert.Equal((150, 200), (copy.Width, copy.Height));

            // A bare "photo" command gives no photo, so tapping Camera must neither alert nor
            // replace the lime picture.
            var nothing = phone.Do("photo", "tap CameraButton");
            Assert.DoesNotContain("alert", nothing);
            Assert.True(Phone.Near(SKColors.Lime, phone.Shot().GetPixel(2, 200)));
        }
    }
}
