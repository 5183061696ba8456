// Stand-in for the Appodeal ads SDK: no ad network. Each show prints one line saying which ad stood in and
// tells the registered listener what a shown ad would: a rewarded video is shown, finished and closed. A rewarded
// video counts as loaded once a listener is set and again after each one closes, the next being cached.
using System;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1, BANNER = 2, REWARDED_VIDEO = 4, BANNER_BOTTOM = 8;
        static IInterstitialAdListener interstitialListener;
        static IRewardedVideoAdListener rewardedVideoListener;

        public static void disableLocationPermissionCheck() { }
        public static void disableNetwork(string network) { }
        public static void initialize(string appKey, int adTypes) { }
        public static void setSmartBanners(bool smartBanners) { }
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) => interstitialListener = listener;
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedVideoListener = listener;
            listener?.onRewardedVideoLoaded();
        }

        public static void show(int adType)
        {
            if (adType == REWARDED_VIDEO)
            {
                Console.WriteLine("[Appodeal stand-in] rewarded video");
                rewardedVideoListener?.onRewardedVideoShown();
                rewardedVideoListener?.onRewardedVideoFinished(0, "");
                rewardedVideoListener?.onRewardedVideoClosed(true);
                rewardedVideoListener?.onRewardedVideoLoaded();
            }
            else if (adType == INTERSTITIAL)
            {
                Console.WriteLine("[Appodeal stand-in] interstitial");
                interstitialListener?.onInterstitialShown();
                interstitialListener?.onInterstitialClosed();
            }
            else Console.WriteLine("[Appodeal stand-in] banner");
        }
    }
}

namespace AppodealAds.Unity.Common
{
    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoClosed(bool finished);
        void onRewardedVideoFinished(int amount, string name);
    }
}
