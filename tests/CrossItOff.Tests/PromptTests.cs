/*
 * Checks the prompts shown at startup and the back button. Fresh storage asks for a donation once
 * and stores dates so it does not ask again; a review date in the past brings a review prompt
 * instead; network country "cn" shows no prompt. Back first closes a popup and only then sends the
 * app to the background.
 */
using System;
using System.IO;
using Xunit;

namespace CrossItOff.Tests
{
    public class PromptTests
    {
        /// <summary>
        /// The same file the preferences code writes: the files folder's parent, then shared_prefs,
        /// here under data/data/com.cytedor.tachalo.
        /// </summary>
        static string Prefs(string storage) => Path.Combine(storage, "data/data/com.cytedor.tachalo/shared_prefs/xamarin.essentials.json");

        [Fact]
        public void FirstStartAsksForADonationOnceAndTheReviewPromptComesWhenItsDateIsPastButNotWhereTheStoreIsNotAllowed()
        {
            var storage = Phone.NewStorage();
            // The "cn" start shows no prompt, and the next normal start on this storage still asks
            // for a donation.
            Assert.DoesNotContain("alert", new Phone(storage, "cn").Startup);

            var phone = new Phone(storage);
            Assert.Contains("alert: : Donate To App [Ok] [Cancel]", phone.Startup);
            Assert.DoesNotContain("Leave A Review", phone.Startup);
            Assert.StartsWith("DonatePage", phone.Do("answer Ok", "screen"));
            Assert.Contains("date_ask_review_key", File.ReadAllText(Prefs(storage)));
            Assert.Contains("date_ask_donate_key", File.ReadAllText(Prefs(storage)));
            Assert.DoesNotContain("alert", new Phone(storage).Startup);

            storage = Phone.NewStorage();
            Directory.CreateDirectory(Path.GetDirectoryName(Prefs(storage)));
            // The date is written as DateTime.ToBinary digits, the form Preferences parses back
            // with long.Parse and FromBinary; thirty days ago is past, so the review prompt shows.
            File.WriteAllText(Prefs(storage), $"{{\"date_ask_review_key\":\"{DateTime.Now.AddDays(-30).ToBinary()}\"}}");
            phone = new Phone(storage);
            Assert.Contains("alert: : Leave A Review [Ok] [Cancel]", phone.Startup);
            Assert.DoesNotContain("Donate To App", phone.Startup);
            Assert.Contains("review: market://details?id=com.cytedor.tachalo", phone.Do("answer Ok"));
            // Answering Ok must move the stored review date on, since the next start no longer
            // asks.
            Assert.DoesNotContain("Leave A Review", new Phone(storage).Startup);
        }

        [Fact]
        public void BackClosesThePopupsThenSendsTheAppToTheBackground()
        {
            var phone = new Phone(Phone.NewStorage());
            Assert.StartsWith("ColorPickerView", phone.Do("tap ColorButton", "screen"));
            // The first back only closes the colour picker and produces no background line.
            var back = phone.Do("back");
            Assert.DoesNotContain("background", back);
            Assert.StartsWith("MainPage", phone.Do("screen"));
            Assert.Contains("background: com.cytedor.tachalo", phone.Do("back"));
        }
    }
}
