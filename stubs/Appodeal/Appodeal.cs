// Stand-in for the Appodeal Unity plugin (no ad network here): after initialize both ad kinds are
// loaded; showing a rewarded video calls the listener at once. Appodeal.StandIn steers it for tests.
using System.Collections.Generic;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int REWARDED_VIDEO = 128;

        /// <summary>Bits of a full-screen (non-rewarded) ad; the game shows these as 2.</summary>
        private const int InterstitialBits = INTERSTITIAL;

        private static IRewardedVideoAdListener _rewardedListener;

        public static void disableLocationPermissionCheck()
        {
        }

        public static void setTesting(bool test)
        {
        }

        public static void initialize(string appKey, int adTypes)
        {
            StandIn.Initialized |= adTypes;
        }

        /// <summary>True when every ad kind in the mask is initialized and loaded.</summary>
        public static bool isLoaded(int adTypes)
        {
            var any = false;
            if ((adTypes & InterstitialBits) != 0)
            {
                if (!StandIn.IsLoaded(InterstitialBits)) return false;
                any = true;
            }
            if ((adTypes & REWARDED_VIDEO) != 0)
            {
                if (!StandIn.IsLoaded(REWARDED_VIDEO)) return false;
                any = true;
            }
            return any;
        }

        public static bool show(int adTypes)
        {
            if ((adTypes & REWARDED_VIDEO) != 0 && isLoaded(REWARDED_VIDEO))
            {
                StandIn.RewardedShown++;
                var early = StandIn.CloseNextRewardedEarly;
                StandIn.CloseNextRewardedEarly = false;
                Debug.Log("[Appodeal] rewarded video shown" + (early ? ", closed early" : ""));
                if (_rewardedListener != null)
                {
                    _rewardedListener.onRewardedVideoShown();
                    if (!early) _rewardedListener.onRewardedVideoFinished(1, "Reward");
                    _rewardedListener.onRewardedVideoClosed(!early);
                }
                return true;
            }
            if ((adTypes & InterstitialBits) != 0 && isLoaded(InterstitialBits))
            {
                StandIn.InterstitialsShown++;
                Debug.Log("[Appodeal] interstitial shown");
                return true;
            }
            return false;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            _rewardedListener = listener;
        }

        /// <summary>
        /// The stand-in's own controls (not plugin API).
        /// </summary>
        public static class StandIn
        {
            internal static int Initialized;
            private static readonly HashSet<int> NotLoaded = new HashSet<int>();

            /// <summary>When true, the next rewarded video closes unfinished: closed(false), no finished.</summary>
            public static bool CloseNextRewardedEarly { get; set; }

            public static int RewardedShown { get; internal set; }
            public static int InterstitialsShown { get; internal set; }

            /// <summary>Marks the ad kinds in the mask (REWARDED_VIDEO, INTERSTITIAL or 2) loaded or not.</summary>
            public static void SetLoaded(int adTypes, bool loaded)
            {
                foreach (var kind in new[] {InterstitialBits, REWARDED_VIDEO})
                {
                    if ((adTypes & kind) == 0) continue;
                    if (loaded) NotLoaded.Remove(kind);
                    else NotLoaded.Add(kind);
                }
            }

            internal static bool IsLoaded(int kind)
            {
                return (Initialized & kind) != 0 && !NotLoaded.Contains(kind);
            }

            /// <summary>Back to a fresh app: nothing initialized, every kind loadable, counters zero.</summary>
            public static void Reset()
            {
                Initialized = 0;
                NotLoaded.Clear();
                CloseNextRewardedEarly = false;
                RewardedShown = 0;
                InterstitialsShown = 0;
                _rewardedListener = null;
            }
        }
    }
}
