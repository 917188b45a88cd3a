/*
 * Switches between menu panels and keeps the footer in step with the open panel. Start builds a
 * type-to-panel lookup from the inspector array and makes Main current without opening it. Every
 * later switch goes through OpenPanelWaiter: hide the footer, close the previous panel, open the
 * new one, then show the new panel's footer buttons. While the game state is active, the public
 * open calls return without changing anything; OpenCase skips that check. The store's middle
 * button is set up from the star balance compared with the store price. The premium object is
 * hidden when premium is owned or bought.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.DataStore;
using Assets.Scripts.Game;
using Assets.Scripts.Game.States;
using Assets.Scripts.Menu.FooterPanel;
using Assets.Scripts.Menu.MessageBoxItems;
using Assets.Scripts.Menu.Panels;
using Assets.Scripts.Menu.Store;
using Assets.Scripts.Services;
using Facebook.Unity;
using UnityEngine;

namespace Assets.Scripts.Menu
{
    public class MenuUiController : MonoBehaviour
    {

        [SerializeField]
        private GameObject _premium;

        [SerializeField]
        private Footer _footer;

        [SerializeField]
        private StoreManager _storeManager;

        [SerializeField]
        private MessageBoxItems.MessageBox _messageBox;

        [Space]
        [SerializeField]
        private APanel[] _panelsList;

        public APanel CurrentPanel { get; private set; }
        private APanel _previousPanel;

        private Dictionary<MenuPanelType,APanel> _panels;

        private GameStateManager _gameStateManager;

        private void Start()
        {
            // Requires GameController.Instance to exist before this Start runs.
            _gameStateManager = GameController.Instance.GameStateManager;
            // Unsubscribed in OnDestroy so the static event does not call a destroyed controller.
            Purchaser.OnPremiumBuy += OnPremiumBuy;
            PanelsInitialize();
            CurrentPanel = _panels[MenuPanelType.Main];
            _footer.Initialize(CurrentPanel.UpdateEventsModel);

             if (GameDataManager.Instance.GameData.HasPremium)
            { 
                _premium.SetActive(false);
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if two panels report the same type. Each panel
        /// gets a back reference to this controller.
        /// </summary>
        public void PanelsInitialize()
        {
            _panels = new Dictionary<MenuPanelType, APanel>();
            foreach (var item in _panelsList)
            {
                var type = item.GetPanelType();
                _panels.Add(type, item);
                _panels[type].MenuUiController = this;
            }
            _panelsList = null;
        }

        public void OpenFacebookPanel()
        {
            OpenPanel(FB.IsLoggedIn ? MenuPanelType.FacebookLogged : MenuPanelType.FacebookConnect);
        }

        public void OpenStorePanel()
        {
            // The check relies on Unity's object-to-bool conversion, so a null or destroyed state
            // does not block opening.
            if (_gameStateManager.CurrentState && _gameStateManager.CurrentState.GetName() == State.Game) return;

            if (!_storeManager.HasItems)
            {
                _storeManager.UpdateEventsModel.MidButtonData.IsActive = false;
            }

            // Example: with Price 100, 150 stars gives "Twerk" and 50 stars gives "Pulse". A
            // balance equal to the price counts as affordable.
            _storeManager.UpdateEventsModel.MidButtonData.AdditionalAnimationName = GetAdditionalAnimationName();

            OpenPanel(MenuPanelType.Store);
        }

        public void OpenStatisticsPanel()
        {
            OpenPanel(MenuPanelType.Statistics);
        }

        public void OpenMainPanel()
        {
            OpenPanel(MenuPanelType.Main);
        }

        public void OpenPanel(MenuPanelType type)
        {
            if (_gameStateManager.CurrentState && _gameStateManager.CurrentState.GetName() == State.Game) return;

            // CurrentPanel changes at once, but the panel itself opens only after the footer has
            // finished hiding.
            _previousPanel = CurrentPanel;
            CurrentPanel = _panels[type];
            StartCoroutine(OpenPanelWaiter());
        }

        /// <summary>
        /// Opening the panel that is already current closes it and then opens it again.
        /// </summary>
        private IEnumerator OpenPanelWaiter()
        {
            yield return _footer.HideButtons();
            if (_previousPanel)
            {
                _previousPanel.Close();
            }
            CurrentPanel.Open();
            _footer.ShowButtons(CurrentPanel.UpdateEventsModel);
        }

        /// <summary>
        /// Must run as a coroutine. The loop hint is cleared so the store opens without it, and
        /// BuyCase runs only after the whole transition has finished.
        /// </summary>
        public IEnumerator OpenCase()
        {
            _storeManager.UpdateEventsModel.MidButtonData.AdditionalAnimationName = null;
            _previousPanel = CurrentPanel;
            CurrentPanel = _panels[MenuPanelType.Store];
            yield return OpenPanelWaiter();
            _storeManager.BuyCase();
        }

        public void HideMidButton()
        {
            _footer.HideMidButton();
        }

        /// <summary>
        /// On the store panel, the middle button is interactable only when the star balance covers
        /// the price. On every other panel it is always interactable.
        /// </summary>
        public void ToggleMidButton()
        {
            if (CurrentPanel.GetPanelType() == MenuPanelType.Store)
            {
                var enabled = _storeManager.Price <= GameDataManager.Instance.GameData.Stars;
                _footer.ToggleMidButton(enabled);
            }
            else
            {
                _footer.ToggleMidButton(true);
            }
        }

        public void PlayAdditionalAnimation()
        {
            var animationName = GetAdditionalAnimationName();
            _footer.PlayAdditionalAnimation(animationName);
        }

        public void StopAdditionalAnimation()
        {
            _footer.StopAdditionalAnimation();
        }

        private string GetAdditionalAnimationName()
        {
            var enabled = _storeManager.Price <= GameDataManager.Instance.GameData.Stars;
            return enabled ? "Twerk" : "Pulse";
        }

        public void OnPremiumBuy()
        {
            _premium.SetActive(false);
        }

        private void OnDestroy()
        {
            Purchaser.OnPremiumBuy -= OnPremiumBuy;
        }
    }
}
