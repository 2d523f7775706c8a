// Stand-in for the ad network SDK: a banner flag, counted interstitials, and rewarded videos that count as watched.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ads
{
    /// <summary>
    /// Rewarded callbacks always get true on the next Engine tick, and their exceptions go to
    /// Engine.Exceptions. An engine reset clears the banner flag, both counts and any unanswered
    /// callbacks.
    /// </summary>
    public static class AdService
    {
        private static readonly List<Action<bool>> sPendingRewarded = new List<Action<bool>>();

        static AdService()
        {
            Engine.Tick += Update;
            Engine.Resetting += () =>
            {
                BannerVisible = false;
                InterstitialCount = 0;
                RewardedCount = 0;
                sPendingRewarded.Clear();
            };
        }

        public static bool BannerVisible { get; private set; }

        public static int InterstitialCount { get; private set; }

        public static int RewardedCount { get; private set; }

        public static void ShowBanner()
        {
            BannerVisible = true;
        }

        public static void HideBanner()
        {
            BannerVisible = false;
        }

        public static void ShowInterstitial()
        {
            InterstitialCount++;
            Console.WriteLine("ADS: interstitial shown (" + InterstitialCount + ")");
        }

        // The video is watched to the end; the answer comes on the next frame.
        public static void ShowRewardedVideo(Action<bool> onFinished)
        {
            RewardedCount++;
            Console.WriteLine("ADS: rewarded video shown (" + RewardedCount + ")");
            sPendingRewarded.Add(onFinished);
        }

        private static void Update(float deltaTime, float unscaledDeltaTime)
        {
            Action<bool>[] pending = sPendingRewarded.ToArray();
            sPendingRewarded.Clear();
            foreach (Action<bool> onFinished in pending)
            {
                try
                {
                    onFinished(true);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Ad callback exception: " + e);
                    Engine.Exceptions.Add(e);
                }
            }
        }
    }
}
