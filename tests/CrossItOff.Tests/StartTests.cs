/*
 * Checks that a phone started with fresh storage opens on the main page. The page must show the
 * three titles, the toolbar buttons and a banner ad, and must not show the eraser or zoom buttons.
 * Startup must also request a banner ad.
 */
using Xunit;

namespace CrossItOff.Tests
{
    public class StartTests
    {
        [Fact]
        public void LauncherStartsMainActivityOnTheMainPage()
        {
            var phone = new Phone(Phone.NewStorage());

            var screen = phone.Do("screen");

            Assert.StartsWith("MainPage", screen);
            foreach (var shown in new[] { "\"Paint Invoices\"", "\"Paint Maps\"", "\"Paint Your Ideas\"", "#CameraButton", "#OpenButton", "#SaveButton",
                "#DonateButton", "#ShareButton", "#PencilButton", "#ColorButton", "#ThicknessButton", "#UndoButton", "AdBanner #Banner" })
            {
                Assert.Contains(shown, screen);
            }
            Assert.DoesNotContain("#EraserButton", screen);
            Assert.DoesNotContain("#ZoomButton", screen);
            Assert.Contains("ad: banner", phone.Startup);
        }
    }
}
