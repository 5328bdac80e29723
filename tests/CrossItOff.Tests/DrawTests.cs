/*
 * Checks that one-finger strokes draw dark red over an opened photo, that a two-finger gesture
 * ending in a cancel draws nothing, and that undo removes only the newest stroke while the eraser
 * removes just the part of a stroke it passes over.
 */
using SkiaSharp;
using Xunit;

namespace CrossItOff.Tests
{
    public class DrawTests
    {
        static readonly SKColor DarkRed = new SKColor(0x8B, 0, 0);

        [Fact]
        public void StrokesDrawOverThePhotoAndUndoAndEraserRemoveThem()
        {
            var phone = new Phone(Phone.NewStorage());
            // The stroke is drawn before any photo is open, and no check below depends on it
            // leaving a mark.
            phone.Do("touch 1 pressed 100 700", "touch 1 moved 600 700", "touch 1 released 600 700");
            phone.Do("photo " + Phone.Photo(phone.Storage, "a.jpg", SKColors.Blue, 400, 300), "tap OpenButton");

            phone.Do("touch 1 pressed 100 700", "touch 1 moved 600 700", "touch 1 released 600 700");
            phone.Do("touch 2 pressed 100 850", "touch 2 moved 600 850", "touch 2 released 600 850");
            // Fingers 3 and 5 are down together and finger 3 ends as cancelled, so neither line
            // may appear: rows 500 and 560 must stay blue.
            phone.Do("touch 3 pressed 100 500", "touch 5 pressed 100 560", "touch 3 moved 600 500", "touch 5 moved 600 560", "touch 3 cancelled 600 500");
            var shot = phone.Shot();
            Assert.True(Phone.Near(DarkRed, shot.GetPixel(360, 700)));
            Assert.True(Phone.Near(DarkRed, shot.GetPixel(360, 850)));
            Assert.True(Phone.Near(SKColors.Blue, shot.GetPixel(360, 500)));
            Assert.True(Phone.Near(SKColors.Blue, shot.GetPixel(360, 560)));

            // Undo removes only the last stroke, at row 850; the one at row 700 stays.
            phone.Do("tap UndoButton");
            shot = phone.Shot();
            Assert.True(Phone.Near(DarkRed, shot.GetPixel(360, 700)));
            Assert.True(Phone.Near(SKColors.Blue, shot.GetPixel(360, 850)));

            Assert.Contains("#EraserButton", phone.Do("tap PencilButton", "screen"));
            Assert.DoesNotContain("#PencilButton", phone.Do("tap EraserButton", "screen"));
            // The eraser runs down column 360 from 600 to 800, crossing the row-700 stroke, so
            // that point turns blue while (200,700) on the same stroke stays red.
            phone.Do("touch 4 pressed 360 600", "touch 4 moved 360 800", "touch 4 released 360 800");
            shot = phone.Shot();
            Assert.True(Phone.Near(SKColors.Blue, shot.GetPixel(360, 700)));
            Assert.True(Phone.Near(DarkRed, shot.GetPixel(200, 700)));
        }
    }
}
