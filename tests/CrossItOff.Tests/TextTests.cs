/*
 * Places text on an opened white photo and checks the result by counting dark red pixels in screen
 * bands of a shot. The first test unlocks the text tool by watching an ad, places blocks with line
 * breaks, another font and a bigger bold size, and accepts an empty entry. It then undoes once.
 * The second test pushes the size buttons past both ends and reads the stored preference to
 * confirm the limits.
 */
using System.IO;
using SkiaSharp;
using Xunit;

namespace CrossItOff.Tests
{
    public class TextTests
    {
        /// <summary>
        /// Every text check counts this colour, so it is the colour the text is expected to be
        /// drawn in.
        /// </summary>
        static readonly SKColor DarkRed = new SKColor(0x8B, 0, 0);

        [Fact]
        public void AcceptedTextIsDrawnWhereTouchedInTheChosenFontAndUndoRemovesIt()
        {
            var phone = new Phone(Phone.NewStorage());
            phone.Do("photo " + Phone.Photo(phone.Storage, "a.jpg", SKColors.White, 400, 300), "tap OpenButton");
            // While still locked, the text tool shows an unlock description instead of opening.
            Assert.Contains("#DescriptionLabel \"Unlock Write\"", phone.Do("tap PencilButton", "tap TextButton", "screen"));
            phone.Do("tap WatchButton", "tap PencilButton", "tap TextButton");

            // For a touch at y 500, the text is expected in the band from 460 to 505 and nowhere
            // below 505.
            Assert.StartsWith("TextPage", phone.Do("touch 1 pressed 100 500", "touch 1 released 100 500", "screen"));
            phone.Do("type TextEntry Hello", "tap ButtonAccept");
            var shot = phone.Shot();
            Assert.True(Phone.Count(shot, DarkRed, 100, 460, 200, 505) > 200);
            Assert.Equal(0, Phone.Count(shot, DarkRed, 0, 505, 720, 900));

            // Two breaks leave an empty line, so the band from 505 to 558 stays clear while the
            // last line lands between 562 and 585.
            phone.Do("touch 4 pressed 400 500", "touch 4 released 400 500", "type TextEntry one\\n\\nwas", "tap ButtonAccept");
            shot = phone.Shot();
            Assert.Equal(0, Phone.Count(shot, DarkRed, 400, 505, 520, 558));
            Assert.True(Phone.Count(shot, DarkRed, 400, 562, 520, 585) > 100);

            phone.Do("touch 2 pressed 100 700", "touch 2 released 100 700", "tap FontFamilyButton");
            Assert.Contains("Label #serif \"Serif\"", phone.Do("screen"));
            Assert.Contains("#FontFamilyButton \"Serif\"", phone.Do("tap serif", "screen"));
            // Each of the two lines is checked in its own band under the touch at 700.
            phone.Do("tap ButtonSizeBold", "tap ButtonSizeBig", "type TextEntry Two\\nLines", "tap ButtonAccept");
            shot = phone.Shot();
            Assert.True(Phone.Count(shot, DarkRed, 100, 660, 200, 705) > 200);
            Assert.True(Phone.Count(shot, DarkRed, 100, 710, 200, 760) > 200);

            // Accepting without typing must add nothing below 765.
            phone.Do("touch 3 pressed 100 850", "touch 3 released 100 850", "tap ButtonAccept");
            Assert.Equal(0, Phone.Count(phone.Shot(), DarkRed, 0, 765, 720, 900));

            // Undo clears the serif block below 600 while the first block remains.
            phone.Do("tap UndoButton");
            shot = phone.Shot();
            Assert.Equal(0, Phone.Count(shot, DarkRed, 0, 600, 720, 900));
            Assert.True(Phone.Count(shot, DarkRed, 100, 460, 200, 505) > 200);
        }

        [Fact]
        public void TextSizeStaysWithinFourteenAndThirtyEight()
        {
            var phone = new Phone(Phone.NewStorage());
            var prefs = Path.Combine(phone.Storage, "data/data/com.cytedor.tachalo/shared_prefs/xamarin.essentials.json");
            phone.Do("photo " + Phone.Photo(phone.Storage, "w.jpg", SKColors.White, 400, 300), "tap OpenButton");
            phone.Do("tap PencilButton", "tap TextButton", "tap WatchButton", "tap PencilButton", "tap TextButton", "touch 1 pressed 100 500", "touch 1 released 100 500");

            // Twelve taps up and thirteen down are expected to overshoot, so the stored value
            // shows the clamp at 38 and at 14.
            for (int i = 0; i < 12; i++)
            {
                phone.Do("tap ButtonSizeBig");
            }
            Assert.Contains("\"textSizeKey\":\"38\"", File.ReadAllText(prefs));
            for (int i = 0; i < 13; i++)
            {
                phone.Do("tap ButtonSizeSmall");
            }
            Assert.Contains("\"textSizeKey\":\"14\"", File.ReadAllText(prefs));
        }
    }
}
