/*
 * Opens one popup at a time from menu calls and remembers it as current, so Close knows what to
 * hide. The open methods clear the closing flag; Close sets it, starts the popup's close coroutine
 * and forgets the current popup. A premium purchase closes the premium popup if it is the one
 * open.
 */
using Assets.Scripts.Game;
using Assets.Scripts.Game.States;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.Menu.Popups
{
    public class PopupController : MonoBehaviour
    {
        [Header("Panels:")]
        [SerializeField] private Popup _settingsPanel;
        [SerializeField] private Popup _premiumPanel;
        [SerializeField] private Popup _watchVideoPanel;
        [SerializeField] private Popup _dailyRewardPanel;

        private Popup _current = null;
        /// <summary>
        /// Stops a second Close before another popup opens, since _current is null by then.
        /// </summary>
        private bool _closing = false;

        private void Start()
        {
            // Subscribed here and removed in OnDestroy, so a destroyed controller receives no
            // purchase events.
            Purchaser.OnPremiumBuy += OnPremiumBuy;
            _settingsPanel.Initialize();
            _premiumPanel.Initialize();
        }

        #region Panels

        public void Close()
        {
            if (_closing)
            {
                return;
            }

            _closing = true;
            StartCoroutine(_current.Close());
            _current = null;
        }
        
        public void OpenSettings()
        {
            _closing = false;
            _settingsPanel.Open();
            _current = _settingsPanel;
        }
        
        public void OpenPremium()
        {
            _closing = false;
            _premiumPanel.Open();
            _current = _premiumPanel;
        }

        public void OpenWatchVideo()
        {
            _closing = false;
            _watchVideoPanel.Open();
            _current = _watchVideoPanel;
        }
        
        public void OpenDailyRewardPanel()
        {
            // The daily reward popup opens only in the menu state; otherwise the call is ignored
            // and the current popup is left unchanged.
            if (GameController.Instance.GameStateManager.CurrentState.GetName() != State.Menu)
            {
                return;
            }
            
            _closing = false;
            _dailyRewardPanel.Open();
            _current = _dailyRewardPanel;   
        }

        #endregion

        public void OnPremiumBuy()
        {
            if (_current == _premiumPanel)
            {
                Close();
            }
        }

        private void OnDestroy()
        {
            Purchaser.OnPremiumBuy -= OnPremiumBuy;
        }
    }
}
