/*
 * Wraps the Appodeal SDK for interstitial video and rewarded video ads. Awake sets the static
 * Instance and starts SDK setup. TryShowVideo shows a video only after a set number of skipped
 * calls. SDK listener callbacks only set flags, and Update then calls the pending rewarded
 * callback once and clears it, so reward code runs in the Unity update loop. When a caller gives
 * no callback, StarsCallback grants stars.
 */
using System.Collections;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using Assets.Scripts.DataStore;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Ui;
using UnityEngine;

namespace Assets.Scripts.Services
{
    public class AdvertisingManager : MonoBehaviour, IRewardedVideoAdListener
    {
        private const int VideoAdType = 2;
        private const int RewardedVideoAdType = 128;
        /// <summary>
        /// Bit mask of both ad types, so one isLoaded or initialize call covers both.
        /// </summary>
        private const int InitializedAdTypes = VideoAdType | RewardedVideoAdType;

        public static AdvertisingManager Instance;

        public int StarsPerVideo;

        [SerializeField]
        private int _videoCountdown;
        private int _videoCounter;

        private RewardedCallback _rewardedCallback;
        private bool _callBack;
        private bool _videoSuccess;
        
        private void Awake()
        {
            Instance = this;
            StartCoroutine(Initialize());
        }
        
        void Start()
        {
            // The countdown restarts from the configured value, so that many calls are skipped
            // before the first video.
            _videoCounter = _videoCountdown;
        }
        
        void Update()
        {
            // Flags set by SDK callbacks are consumed here one at a time; the callback is cleared
            // so it runs at most once per show.
            if (_callBack)
            {
                _callBack = false;
                _rewardedCallback?.Invoke(_videoSuccess);
                _rewardedCallback = null;
            }
        }
        
        private IEnumerator Initialize()
        {
            var appKey = "YOUR_APPODEAL_APP_KEY";
            
            Appodeal.disableLocationPermissionCheck();
            Appodeal.setTesting(false);
            // Initialization is skipped when ads are already loaded; the one-second wait comes
            // before registering rewarded callbacks.
            if (!Appodeal.isLoaded(InitializedAdTypes))
            {
                Appodeal.initialize(appKey, InitializedAdTypes);
                yield return new WaitForSeconds(1);
            }
            Appodeal.setRewardedVideoCallbacks(this);
        }
        
        public void TryShowVideo()
        {
            if (GameDataManager.Instance.GameData.AdsOff || GameDataManager.Instance.GameData.HasPremium)
            {
                return;
            }
            // With a countdown of 3, calls count 3, 2, 1 down to 0 and the fourth call shows a
            // video. A call at 0 with no loaded ad keeps 0 and tries again next time.
            if (_videoCounter == 0 && Appodeal.isLoaded(VideoAdType))
            {
                Appodeal.show(VideoAdType);
                _videoCounter = _videoCountdown;
            }
            else if (_videoCounter > 0)
            {
                _videoCounter--;
            }
        }

        public void WatchRewardedVideo(RewardedCallback rewardedCallback = null)
        {
            if (Appodeal.isLoaded(RewardedVideoAdType))
            {
                // Nothing is shown or stored when no rewarded ad is loaded.
                _rewardedCallback = rewardedCallback ?? StarsCallback;
                Appodeal.show(RewardedVideoAdType);
            }
        }

        public bool IsRewardedLoaded()
        {
            return Appodeal.isLoaded(RewardedVideoAdType);
        }

        private void StarsCallback(bool success)
        {
            if (!success) return;
            StarsCounter.Instance.CollectSetOfStars(StarsPerVideo);
            GameDataManager.Instance.Statistics.TotalStars += StarsPerVideo;
            GameDataManager.Instance.SaveStatistics();
        }

        #region Video Callbacks

        public void onRewardedVideoLoaded()
        {
        }

        public void onRewardedVideoFailedToLoad()
        {
            // A failed load also fires the pending callback, with false, so a waiting caller is
            // not left hanging.
            _videoSuccess = false;
            _callBack = true;
        }

        public void onRewardedVideoShown()
        {
        }

        public void onRewardedVideoFinished(int amount, string name)
        {
        }

        public void onRewardedVideoClosed(bool finished)
        {
            // Only a finished video counts as success for the callback.
            _videoSuccess = finished;
            _callBack = true;
        }

        #endregion
    }
}
