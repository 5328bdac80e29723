/*
 * Opens a 400 by 300 photo and tests zoom. Zoom stays locked until a rewarded ad is watched. After
 * that, a pinch enlarges the picture, a drag pans it, and a double tap ends zoom so drawing works
 * again. A wide pinch must stop at three times.
 */
using SkiaSharp;
using Xunit;

namespace CrossItOff.Tests
{
    public class ZoomTests
    {
        [Fact]
        public void ZoomUnlocksByVideoThenPinchZoomsDragPansAndDoubleTapEndsIt()
        {
            var phone = new Phone(Phone.NewStorage());
            phone.Do("photo " + Phone.Photo(phone.Storage, "a.jpg", SKColors.Blue, 400, 300), "tap OpenButton");

            var dialog = phone.Do("tap PencilButton", "tap ZoomButton", "screen");
            Assert.StartsWith("DialogPage", dialog);
            Assert.Contains("#DonateButton", dialog);
            Assert.Contains("ad: rewarded", phone.Do("tap WatchButton"));
            Assert.StartsWith("MainPage", phone.Do("tap PencilButton", "tap ZoomButton", "screen"));

            // Point (20,100) starts outside the picture and transparent; the fingers then spread
            // from 120 to 320 apart, after which blue covers it.
            Assert.Equal(0, phone.Shot().GetPixel(20, 100).Alpha);
            phone.Do("touch 1 pressed 300 640", "touch 2 pressed 420 640", "touch 1 moved 250 640", "touch 2 moved 470 640",
                "touch 1 moved 200 640", "touch 2 moved 520 640", "touch 1 released 200 640", "touch 2 released 520 640");
            Assert.True(Phone.Near(SKColors.Blue, phone.Shot().GetPixel(20, 100)));

            // Dragging down by 200 pans the picture off that point again.
            phone.Do("touch 3 pressed 300 1000", "touch 3 moved 300 1200", "touch 3 released 300 1200");
            Assert.Equal(0, phone.Shot().GetPixel(20, 100).Alpha);

            // Two quick press and release pairs form the double tap; the next drag must draw dark
            // red at y 640.
            phone.Do("touch 4 pressed 100 100", "touch 4 released 100 100", "touch 4 pressed 100 100", "touch 4 released 100 100");
            phone.Do("touch 5 pressed 100 640", "touch 5 moved 600 640", "touch 5 released 600 640");
            var shot = phone.Shot();
            Assert.True(Phone.Near(new SKColor(0x8B, 0, 0), shot.GetPixel(350, 640)));
            Assert.True(Phone.Near(SKColors.Blue, shot.GetPixel(350, 700)));
        }

        [Fact]
        public void PinchZoomStopsAtThreeTimes()
        {
            var phone = new Phone(Phone.NewStorage());
            phone.Do("photo " + Phone.Photo(phone.Storage, "w.jpg", SKColors.White, 400, 300), "tap OpenButton");
            // A line drawn across the full width at y 640 before zooming.
            phone.Do("touch 1 pressed 0 640", "touch 1 moved 720 640", "touch 1 released 720 640");
            phone.Do("tap PencilButton", "tap ZoomButton", "tap WatchButton", "tap PencilButton", "tap ZoomButton");

            // The fingers spread from 40 to 640 apart, a ratio of sixteen, yet the line is
            // expected near y 668 with white at 673.
            phone.Do("touch 1 pressed 340 640", "touch 2 pressed 380 640", "touch 1 moved 40 640", "touch 2 moved 680 640",
                "touch 1 released 40 640", "touch 2 released 680 640");
            var shot = phone.Shot();
            Assert.True(Phone.Near(new SKColor(0x8B, 0, 0), shot.GetPixel(360, 668)));
            Assert.True(Phone.Near(SKColors.White, shot.GetPixel(360, 673)));
        }
    }
}
