// Stand-in for Plugin.StoreReview: opening the store page prints it for the device.
using System;

namespace Plugin.StoreReview
{
    public interface IStoreReview
    {
        void OpenStoreReviewPage(string appId);
    }

    public static class CrossStoreReview
    {
        public static IStoreReview Current { get; } = new StoreReviewImplementation();
    }

    public class StoreReviewImplementation : IStoreReview
    {
        public void OpenStoreReviewPage(string appId) => Console.WriteLine($"review: market://details?id={appId}");
    }
}
