/*
 * Popup offering a rewarded video. On each open, the watch button is enabled and labelled
 * according to whether an ad is loaded, before the show animation plays. Closing waits for the
 * base hide to finish and then asks the menu controller to play its extra animation.
 */
using System.Collections;
using Assets.Scripts.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Menu.Popups
{
    public class WatchVideoPopup: Popup
    {
        [SerializeField] private Button _watchButton;
        [SerializeField] private Text _watchText;

        #region Popup overrides

        public override void Open()
        {
            if (GameController.Instance.AdvertisingManager.IsRewardedLoaded())
            {
                _watchButton.interactable = true;
                _watchText.text = "WATCH";
            }
            else
            {
                _watchButton.interactable = false;
                _watchText.text = "NOT LOADED";
            }
            
            base.Open();
        }

        public override IEnumerator Close()
        {
            yield return base.Close();
            GameController.Instance.MenuUiController.PlayAdditionalAnimation();
        }
        #endregion
    }
}
