/*
 * Checks that a colour, opacity and thickness chosen in the pickers are used for the next stroke
 * and still apply after a restart on the same storage. The last part taps the colour picker's
 * first StackLayout child thirteen times and expects a test-mode alert only on the thirteenth tap.
 */
using SkiaSharp;
using Xunit;

namespace CrossItOff.Tests
{
    public class ChoiceTests
    {
        /// <summary>
        /// SeaGreen (46,139,87) at alpha 0x80 over white: 255 minus (255-46) times 128/255 is about
        /// 150, and likewise 197 and 171.
        /// </summary>
        static readonly SKColor HalfSeaGreenOnWhite = new SKColor(150, 197, 171);

        static void StrokeIsHalfSeaGreen40PixelsWide(Phone phone, int y)
        {
            phone.Do($"touch 1 pressed 100 {y}", $"touch 1 moved 600 {y}", $"touch 1 released 600 {y}");
            var shot = phone.Shot();
            // Row y + 18 must still be inside the stroke and row y + 23 must be white, so the
            // stroke reaches between 18 and 22 pixels on each side of its centre line.
            Assert.True(Phone.Near(HalfSeaGreenOnWhite, shot.GetPixel(360, y)));
            Assert.True(Phone.Near(HalfSeaGreenOnWhite, shot.GetPixel(360, y + 18)));
            Assert.True(Phone.Near(SKColors.White, shot.GetPixel(360, y + 23)));
        }

        [Fact]
        public void PickedColourOpacityAndThicknessDrawTheNextStrokesAfterARestartToo()
        {
            var storage = Phone.NewStorage();
            var photo = Phone.Photo(storage, "w.jpg", SKColors.White, 400, 300);
            var phone = new Phone(storage);
            // "slide Slider 0.5" sets the opacity that produces the half-alpha colour checked by
            // the helper.
            phone.Do("photo " + photo, "tap OpenButton", "tap ColorButton", "slide Slider 0.5");
            Assert.Contains("Button bg=SeaGreen", phone.Do("screen"));
            Assert.StartsWith("MainPage", phone.Do("tap Button:7", "screen"));
            phone.Do("tap ThicknessButton", "tap ContentView:2");
            StrokeIsHalfSeaGreen40PixelsWide(phone, 500);
            var lines = phone.Do("tap ThicknessButton", "screen");
            Assert.Contains("bg=#802E8B57 h=20", lines);
            Assert.Contains("bg=#FF9E9E9E h=10", lines);

            // Same storage, new instance: the picks must come back from saved settings, because
            // the new load context starts the app's statics empty.
            phone = new Phone(storage);
            phone.Do("photo " + photo, "tap OpenButton");
            StrokeIsHalfSeaGreen40PixelsWide(phone, 700);

            phone.Do("tap ColorButton");
            // The first twelve taps must give no alert; the thirteenth shows the test-mode alert.
            for (int i = 0; i < 12; i++)
            {
                Assert.DoesNotContain("alert", phone.Do("tap StackLayout:1"));
            }
            Assert.Contains("alert: Test mode on", phone.Do("tap StackLayout:1"));
        }
    }
}
