/*
 * A day tile that can show a unique reward instead of coins. UpdateView shows either the unique
 * block or the stars block, depending on whether the model carries a unique reward, stores that
 * reward's name, and then runs the base view update. Claim uses the same gate as the base class.
 * It unlocks the named item when a name is stored and otherwise pays out coins.
 */
using Assets.Scripts.DataStore;
using Assets.Scripts.Game;
using Assets.Scripts.Menu.Popups;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Modules.DailyReward.Scripts
{
    public class DailyRewardUniqueItem : DailyRewardItem
    {
        [Space]
        [SerializeField]
        private Text _uniqueRewardText;
        [SerializeField]
        private Image _uniqueRewardIcon;
        [Space]
        [Header("Blocks:")]
        [SerializeField]
        private GameObject _starsBlock;
        [SerializeField]
        private GameObject _uniqueBlock;

        private string _uniqueReward;

        public override void UpdateView(RewardUpdateModel updateModel)
        {
            if (updateModel.UniqueReward != null)
            {
                _uniqueBlock.SetActive(true);
                _starsBlock.SetActive(false);

                _uniqueRewardIcon.sprite = updateModel.UniqueReward.Icon;
                _uniqueReward = updateModel.UniqueReward.Name;

                _uniqueRewardText.color = updateModel.TextColor;
                _uniqueRewardIcon.color = updateModel.TextColor;
            }
            else
            {
                _uniqueBlock.SetActive(false);
                _starsBlock.SetActive(true);
                // The name is cleared so that a tile which showed a unique item on an earlier fill
                // pays coins now.
                _uniqueReward = null;
            }

            // The base update runs last because it caches the Manager, Reward, Animation and
            // CanClaim values that Claim reads.
            base.UpdateView(updateModel);
        }

        public override void Claim()
        {
            if (!CanClaim)
                return;

            CanClaim = false;
            Animation.Play();

            // A null or empty name means no unique reward was assigned, so the day pays its coin
            // amount instead.
            if (String.IsNullOrEmpty(_uniqueReward))
                Manager.CollectCoins(Reward);
            else
                Manager.UnlockUniqueItem(_uniqueReward);
        }
    }
}
