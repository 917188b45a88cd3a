/*
 * Drives one day tile of the daily reward panel. UpdateView copies the model's day number, coin
 * amount, colours and flags into the UI, and caches the tile's Animation, the manager and the
 * reward amount. Claim uses those cached values, so UpdateView has to run first. Claim plays the
 * animation and asks the manager to pay out the coins.
 */
using Assets.Scripts.Menu.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Modules.DailyReward.Scripts
{
    public class DailyRewardItem : MonoBehaviour
    {
        [SerializeField]
        protected Text DayNumberText;
        [SerializeField]
        protected Text DayText;
        [Space]
        [SerializeField]
        protected Text RewardInfoText;
        [SerializeField]
        protected Image RewardIcon;
        [Space]
        [SerializeField]
        protected GameObject ClaimObject;
        [SerializeField]
        protected Image CompleteImage;
        [Space]
        [SerializeField]
        protected Image BackgroundImage;

        protected int Reward;
        protected Animation Animation;
        protected DailyRewardManager Manager;
        protected bool CanClaim;

        /// <summary>
        /// Called once per tile each time the panel is filled; the same model object is reused for
        /// every tile, so values are read here and not kept by reference.
        /// </summary>
        public virtual void UpdateView(RewardUpdateModel updateModel)
        {
            Animation = this.GetComponent<Animation>();
            Manager = updateModel.DailyRewardManager;
            Reward = updateModel.Reward;

            DayNumberText.text = updateModel.Day.ToString();
            // The amount is shown with a leading plus sign, e.g. a Reward of 15 displays as "+15".
            RewardInfoText.text = "+" + updateModel.Reward;

            BackgroundImage.color = updateModel.BackgroundColor;
            RewardIcon.color = updateModel.TextColor;
            DayText.color = updateModel.TextColor;
            DayNumberText.color = updateModel.TextColor;
            RewardInfoText.color = updateModel.TextColor;

            // A day can be completed or claimable but never both, because the manager sets these
            // two flags as opposites or both false.
            CompleteImage.enabled = updateModel.Completed;
            ClaimObject.SetActive(updateModel.CanClaim);
            CanClaim = updateModel.CanClaim;
        }

        public virtual void Claim()
        {
            if (!CanClaim)
                return;

            // The flag is cleared before paying out, so a second press on the same tile does
            // nothing until the next UpdateView.
            CanClaim = false;
            Animation.Play();
            Manager.CollectCoins(Reward);
        }
    }
}
