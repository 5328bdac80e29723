/*
 * Declares one operation, ShowAd, for types that can display an ad.
 */
namespace CrossItOff {
    public interface IAdIntersitial {
        void ShowAd();
    }
}
