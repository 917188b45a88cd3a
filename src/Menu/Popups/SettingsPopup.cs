/*
 * Settings popup. Initialize reads the saved audio, notification and premium state into the icon
 * colours and the premium block, and subscribes to premium purchases. Each toggle flips one saved
 * flag, recolours its icon and saves the owning data group; the audio toggles also update the
 * audio manager. The premium and restore buttons pass to the purchaser.
 */
using Assets.Scripts.DataStore;
using Assets.Scripts.Game;
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Menu.Popups
{
    public class SettingsPopup : Popup
    {
        [SerializeField] private Image _musicImage;
        [SerializeField] private Image _sfxImage;
        [SerializeField] private Image _notificationImage;
        [SerializeField] private Button _rateUsButton;
        
        [SerializeField] private GameObject _premiumBlock;
        [SerializeField] private Text _premiumText;
        [SerializeField] GameObject _restorePurchasesBlock;

        [SerializeField] private AudioManager _audioManager;

        private Purchaser _purchaser;
        
        public override void Initialize()
        {
            _purchaser = GameController.Instance.Purchaser;
            // Paired with the unsubscribe in OnDestroy; a second Initialize call would add a
            // second subscription.
            Purchaser.OnPremiumBuy += OnPremiumBuy;
            
            var gameData = GameDataManager.Instance;
            _musicImage.color = gameData.AudioData.MusicIsOn ? ColorUtility.On : ColorUtility.Off;
            _sfxImage.color = gameData.AudioData.SoundIsOn ? ColorUtility.On : ColorUtility.Off;
            _notificationImage.color = gameData.GameData.NotificationsOn ? ColorUtility.On : ColorUtility.Off;

            // With premium owned, the purchase block is hidden; otherwise its label shows the
            // store price.
            if (gameData.GameData.HasPremium)
            {
                _premiumBlock.SetActive(false);
            }
            else
            {
                _premiumText.text = GameController.Instance.Purchaser.GetPrice("premium");
            }
            
            // The restore block is hidden whatever the premium state.
            _restorePurchasesBlock.SetActive(false);
        }

        /// <summary>
        /// Flips the flag, recolours the icon and saves before the audio manager is updated.
        /// </summary>
        public void ToggleMusic()
        {
            var gameData = GameDataManager.Instance;
            gameData.AudioData.MusicIsOn = !gameData.AudioData.MusicIsOn;
            _musicImage.color = gameData.AudioData.MusicIsOn ? ColorUtility.On : ColorUtility.Off;
            gameData.SaveAudio();
            _audioManager.UpdateMusic();
        }

        public void ToggleSound()
        {
            var gameData = GameDataManager.Instance;
            gameData.AudioData.SoundIsOn = !gameData.AudioData.SoundIsOn;
            _sfxImage.color = gameData.AudioData.SoundIsOn ? ColorUtility.On : ColorUtility.Off;
            gameData.SaveAudio();
            _audioManager.UpdateSound();
        }

        public void ToggleNotification()
        {
            var gameData = GameDataManager.Instance;
            gameData.GameData.NotificationsOn = !gameData.GameData.NotificationsOn;
            _notificationImage.color = gameData.GameData.NotificationsOn ? ColorUtility.On : ColorUtility.Off;
            gameData.SaveGameData();
        }

        /// <summary>
        /// Opens the rating flow only; unlike the message box item, it does not set the rated flag.
        /// </summary>
        public void RateUs()
        {
            GameController.Instance.PlatformServices.RateUs();
        }

        #region Premium

        public void GetPremium()
        {
            _purchaser.GetPremium();
        }
        
        public void RestorePurchases()
        {
            _purchaser.RestorePurchases();
        }

        /// <summary>
        /// Hides the purchase block as soon as premium is bought, while the popup stays open.
        /// </summary>
        public void OnPremiumBuy()
        {
            print("SETTINGS PREMIUM");
            _premiumBlock.SetActive(false);
        }

        private void OnDestroy()
        {
            Purchaser.OnPremiumBuy -= OnPremiumBuy;
        }

        #endregion
    }
}
