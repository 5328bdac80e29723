// Stand-in for Xamarin.GooglePlayServices.Ads (Android.Gms.Ads.Reward): a rewarded video that loads at once and plays to the end.
using System;

namespace Android.Gms.Ads.Reward
{
    public interface IRewardItem
    {
        string Type { get; }
        int Amount { get; }
    }

    public interface IRewardedVideoAdListener
    {
        void OnRewarded(IRewardItem reward);
        void OnRewardedVideoAdClosed();
        void OnRewardedVideoAdFailedToLoad(int errorCode);
        void OnRewardedVideoAdLeftApplication();
        void OnRewardedVideoAdLoaded();
        void OnRewardedVideoAdOpened();
        void OnRewardedVideoStarted();
        void OnRewardedVideoCompleted();
    }

    public interface IRewardedVideoAd
    {
        IRewardedVideoAdListener RewardedVideoAdListener { get; set; }
        string UserId { get; set; }
        bool IsLoaded { get; }
        void LoadAd(string adUnitId, AdRequest adRequest);
        void Show();
    }

    internal sealed class RewardedVideoAd : IRewardedVideoAd, IRewardItem
    {
        private string unitId;

        public IRewardedVideoAdListener RewardedVideoAdListener { get; set; }
        public string UserId { get; set; }
        public bool IsLoaded { get; private set; }
        public string Type => "reward";
        public int Amount => 1;

        /// <summary>
        /// Loading always succeeds at once, so OnRewardedVideoAdFailedToLoad is never called.
        /// </summary>
        public void LoadAd(string adUnitId, AdRequest adRequest)
        {
            unitId = adUnitId;
            IsLoaded = true;
            RewardedVideoAdListener?.OnRewardedVideoAdLoaded();
        }

        /// <summary>
        /// Fires every playback callback in one synchronous run, and the reward is always type
        /// "reward" with amount 1, whatever the ad unit is set to give.
        /// </summary>
        public void Show()
        {
            var listener = RewardedVideoAdListener;
            if (IsLoaded)
            {
                IsLoaded = false;
                Console.WriteLine("ad: rewarded " + unitId);
                listener?.OnRewardedVideoAdOpened();
                listener?.OnRewardedVideoStarted();
                listener?.OnRewarded(this);
                listener?.OnRewardedVideoCompleted();
                listener?.OnRewardedVideoAdClosed();
            }
        }
    }
}
