/*
 * A Forms view that adds a single setting, Size, which picks one of the listed ad formats.
 */
using Xamarin.Forms;

namespace CrossItOff {
    public class AdBanner : View {
        public enum Sizes {
            Banner,
            LargeBanner,
            MediumRectangle,
            FullBanner,
            Leaderboard,
            SmartBanner,
            SmartBannerPortrait
        }

        public Sizes Size { get; set; }
    }
}
