using System;
using System.IO;
using Xunit;

namespace CrossItOff.Tests
{
    public class PromptTests
    {
        static string LongAgoUser()
        {
            var storage = Phone.NewStorage();
            var prefs = Path.Combine(storage, "data/data/com.cytedor.tachalo/shared_prefs");
            Directory.CreateDirectory(prefs);
            var longAgo = DateTime.Now.AddDays(-30).ToBinary();
            File.WriteAllText(Path.Combine(prefs, "xamarin.essentials.json"), $"{{\"date_ask_review_key\":\"{longAgo}\",\"date_ask_donate_key\":\"{longAgo}\"}}");
            return storage;
        }

        [Fact]
        public void ReviewThenDonatePromptsComeOnceTheirDatesArePastAndNotWhereTheStoreIsNotAllowed()
        {
            var storage = LongAgoUser();
            Assert.DoesNotContain("alert", new Phone(storage, "cn").Startup);

            var phone = new Phone(storage);
            Assert.Contains("alert: : Leave A Review [Ok] [Cancel]", phone.Startup);
            Assert.DoesNotContain("Donate To App", phone.Startup);
            Assert.Contains("review: market://details?id=YOUR_STORE_APP_ID", phone.Do("answer Ok"));

            phone = new Phone(storage);
            Assert.Contains("alert: : Donate To App [Ok] [Cancel]", phone.Startup);
            Assert.StartsWith("DonatePage", phone.Do("answer Ok", "screen"));

            Assert.DoesNotContain("alert", new Phone(storage).Startup);
        }

        [Fact]
        public void BackClosesThePopupsThenSendsTheAppToTheBackground()
        {
            var phone = new Phone(Phone.NewStorage());
            Assert.StartsWith("ColorPickerView", phone.Do("tap ColorButton", "screen"));
            var back = phone.Do("back");
            Assert.DoesNotContain("background", back);
            Assert.StartsWith("MainPage", phone.Do("screen"));
            Assert.Contains("background: com.cytedor.tachalo", phone.Do("back"));
        }
    }
}
