/*
 * Contract for an object that shows a rewarded ad when ShowAd is called.
 */
namespace CrossItOff {
    public interface IAdRewarded {
        void ShowAd();
    }
}
