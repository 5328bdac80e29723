/*
 * Covers donation in three setups: a store that refuses payment, so ads stay; a recorded purchase,
 * so ads go and the donate page thanks the user; and network country "cn", where donating is
 * hidden and the Chinese ad unit and unlock dialogs appear.
 */
using SkiaSharp;
using Xunit;

namespace CrossItOff.Tests
{
    public class DonateTests
    {
        [Fact]
        public void DonatePageListsTheCatalogAndTheUnpaidStoreRefusesSoAdsStay()
        {
            var phone = new Phone(Phone.NewStorage());
            // A fresh storage opens with a donate prompt, so "answer Cancel" first dismisses it
            // before the Donate button is tapped.
            var page = phone.Do("answer Cancel", "tap DonateButton", "screen");
            Assert.StartsWith("DonatePage", page);
            Assert.Contains("#LabelHeader \"Donate\"", page);
            Assert.Contains("Label \"Coffee\"", page);
            Assert.Contains("Label \"Five coffees\"", page);
            Assert.Contains("Button \"$2.99\"", page);

            // Tapping a price fails with the payment alert because no purchase can complete in
            // this setup; the banner and the interstitial on save that follow show the ads are
            // still on.
            Assert.Contains("alert: : Payment does not seem to be enabled/allowed, please try again. [Ok]", phone.Do("tap $0.99"));
            phone.Do("answer Ok");
            // The contact row opens a mailto link through Launcher, whose output line is matched
            // here.
            Assert.Contains("uri: mailto:support@app.example", phone.Do("tap With Us on:"));
            var main = phone.Do("tap CloseButton", "screen");
            Assert.StartsWith("MainPage", main);
            Assert.Contains("#BannerFrame", main);
            phone.Do("photo " + Phone.Photo(phone.Storage, "w.jpg", SKColors.White), "tap OpenButton");
            Assert.Contains("ad: interstitial", phone.Do("tap SaveButton"));
        }

        [Fact]
        public void AfterADonationAdsAreGoneAndThePageThanks()
        {
            // The purchase is recorded before startup, so the first screen already has no banner.
            var phone = new Phone(Phone.NewStorage(), purchase: "com.cytedor.tachalo.consumable_x3");
            Assert.DoesNotContain("#BannerFrame", phone.Do("screen"));
            Assert.Contains("#LabelHeader \"Donated already,thank you :)\"", phone.Do("tap DonateButton", "screen"));
            phone.Do("tap CloseButton", "photo " + Phone.Photo(phone.Storage, "w.jpg", SKColors.White), "tap OpenButton");
            Assert.DoesNotContain("ad:", phone.Do("tap SaveButton"));
            // With a donation, Pencil then Zoom stays on MainPage instead of opening the unlock
            // dialog that the "cn" test gets.
            Assert.StartsWith("MainPage", phone.Do("tap PencilButton", "tap ZoomButton", "screen"));
        }

        [Fact]
        public void WhereTheStoreIsNotAllowedThereIsNoDonateAndTheChineseAdUnitsAreUsed()
        {
            var phone = new Phone(Phone.NewStorage(), "cn");
            // Both lines are emitted at startup, so they are read from Startup and not from a
            // later command.
            Assert.Contains("analytics: CrossItOff: Store allowed=no, porque soy chino", phone.Startup);
            Assert.Contains("ad: banner YOUR_ADMOB_BANNER_CN_ID", phone.Startup);
            Assert.DoesNotContain("#DonateButton", phone.Do("screen"));
            phone.Do("photo " + Phone.Photo(phone.Storage, "w.jpg", SKColors.White), "tap OpenButton");
            var dialog = phone.Do("tap PencilButton", "tap ZoomButton", "screen");
            Assert.StartsWith("DialogPage", dialog);
            Assert.DoesNotContain("#DonateButton", dialog);
            Assert.Contains("要解锁缩放功能吗", dialog);
            // "back" closes the zoom unlock dialog so the text tool can be tried, which asks for
            // its own unlock.
            Assert.Contains("要解锁书写功能吗", phone.Do("back", "tap PencilButton", "tap TextButton", "screen"));
        }
    }
}
