/*
 * Runs a daily coin reward popup. On the first call TryToShow only stores the current time. Later
 * calls fill the tiles and open the popup once the saved next date has passed. FillPanel gives
 * each tile its day, a coin amount that rises linearly, and a colour state based on OpenedDays,
 * and it can give the last tile an unowned unique reward. A tile's claim calls back into
 * CollectCoins or UnlockUniqueItem. Both of these set the next date one day ahead and either
 * advance OpenedDays or wrap it to zero.
 */
using Assets.Scripts.DataStore;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Ui;
using Assets.Scripts.Menu.Popups;
using System;
using UnityEngine;

namespace Assets.Modules.DailyReward.Scripts
{
    [Serializable]
    public class UniqueDailyReward
    {
        public string Name;
        public Sprite Icon;
    }

    public class RewardUpdateModel
    {
        public int Day { get; set; }
        public bool Completed { get; set; }
        public bool CanClaim { get; set; }
        public DailyRewardManager DailyRewardManager { get; set; }
        public Color32 BackgroundColor { get; set; }
        public Color32 TextColor { get; set; }
        public int Reward { get; set; }
        public UniqueDailyReward UniqueReward { get; set; }
    }

    public class DailyRewardManager : Popup
    {
        [Header("Reward settings:")]
        [SerializeField]
        private int _startCoins;
        [SerializeField]
        private int _stepCoins;
        [SerializeField]
        private UniqueDailyReward[] _uniqueRewards;
        [Space]
        [Header("Color settings:")]
        [SerializeField]
        private Color32 _unlockedColor;
        [SerializeField]
        private Color32 _activeColor;
        [SerializeField]
        private Color32 _lockedColor;
        [Space]
        [SerializeField]
        private Color32 _lockedTextColor;
        [Space]
        [SerializeField]
        private DailyRewardItem[] _items;

        public void TryToShow()
        {
            // A MinValue date means no date was ever saved. The first run just stores the current
            // time and returns without showing, so the panel appears on a later call.
            if (GameDataManager.Instance.DailyRewardInfo.NextDateTime == DateTime.MinValue)
            {
                GameDataManager.Instance.DailyRewardInfo.NextDateTime = DateTime.Now;
                GameDataManager.Instance.SaveDailyRewardInfo();
                return;
            }

            if (DateTime.Now > GameDataManager.Instance.DailyRewardInfo.NextDateTime)
            {
                FillPanel();
                GameController.Instance.PopupController.OpenDailyRewardPanel();
            }
        }

        private void FillPanel()
        {
            // One model instance is rewritten for every tile. UniqueReward is set only on the last
            // pass, so earlier tiles always see null.
            var updateModel = new RewardUpdateModel { DailyRewardManager = this };

            for (int i = 0; i < _items.Length; i++)
            {
                updateModel.Day = i + 1;
                // Linear growth, e.g. with _startCoins 10 and _stepCoins 5, day 1 (i = 0) gives 10
                // and day 3 (i = 2) gives 20.
                updateModel.Reward = _startCoins + _stepCoins * i;

                if (i == _items.Length - 1)
                    updateModel.UniqueReward = FindUniqueItem();

                // OpenedDays counts the days already claimed in the current cycle. Tiles below it
                // are done, the tile at it is claimable, and later tiles are locked.
                if (i < GameDataManager.Instance.DailyRewardInfo.OpenedDays)
                {
                    updateModel.TextColor = Color.white;
                    updateModel.BackgroundColor = _unlockedColor;
                    updateModel.Completed = true;
                    updateModel.CanClaim = false;
                }
                else if (i == GameDataManager.Instance.DailyRewardInfo.OpenedDays)
                {
                    updateModel.TextColor = Color.white;
                    updateModel.BackgroundColor = _activeColor;
                    updateModel.Completed = false;
                    updateModel.CanClaim = true;
                }
                else
                {
                    updateModel.TextColor = _lockedTextColor;
                    updateModel.BackgroundColor = _lockedColor;
                    updateModel.Completed = false;
                    updateModel.CanClaim = false;
                }

                _items[i].UpdateView(updateModel);
            }
        }

        /// <summary>
        /// Returns the first entry, in array order, whose name is not yet among the opened
        /// characters. It returns null when every one is owned, and then the last tile falls back
        /// to coins.
        /// </summary>
        private UniqueDailyReward FindUniqueItem()
        {
            for (int i = 0; i < _uniqueRewards.Length; i++)
                if (!WasOpened(_uniqueRewards[i].Name))
                    return _uniqueRewards[i];

            return null;
        }

        private bool WasOpened(string uniquName)
        {
            var characterData = GameDataManager.Instance.CharacterData;

            return characterData.OpenedCharacters.Contains(uniquName);
        }

        /// <summary>
        /// Adds the amount to the live star counter and to the saved total, then moves the schedule
        /// forward.
        /// </summary>
        public void CollectCoins(int count)
        {
            StarsCounter.Instance.CollectSetOfStars(count);

            GameDataManager.Instance.Statistics.TotalStars += count;
            GameDataManager.Instance.SaveStatistics();

            SetNextDateTime();
        }

        /// <summary>
        /// The unique reward is granted through the store's purchase handler, using the reward's
        /// name.
        /// </summary>
        public void UnlockUniqueItem(string uniqName)
        {
            var storeManager = GameController.Instance.StoreManager;
            storeManager.OnDonateBuy(uniqName);

            SetNextDateTime();
        }

        private void SetNextDateTime()
        {
            var dailyReward = GameDataManager.Instance.DailyRewardInfo;
            // The next popup is due exactly one day after the claim, not at the next calendar day.
            dailyReward.NextDateTime = DateTime.Now.AddDays(1);
            
            // Wraps the cycle, e.g. with 7 tiles, claiming day 7 (OpenedDays 6) gives 6 + 1 == 7,
            // so the count resets to 0 and the next cycle starts at day 1.
            if(dailyReward.OpenedDays + 1 == _items.Length)
            {
                dailyReward.OpenedDays = 0;
            }
            else
            {
                dailyReward.OpenedDays++;
            }

            GameDataManager.Instance.SaveDailyRewardInfo();
        }
    }
}
