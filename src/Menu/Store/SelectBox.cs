/*
 * Price label and background under the centred store item. UpdateView picks the look from the
 * item's unlock state and from whether scrolling has settled, and fills the price text from the
 * Purchaser for bought items.
 */
using Assets.Scripts.Game;
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Menu.Store
{
    public class SelectBox : MonoBehaviour
    {
        [SerializeField]
        private Image _backgroundImage;

        [SerializeField]
        private GameObject _priceBlock;

        [SerializeField]
        private Text _priceText;

        [SerializeField]
        private Button _button;

        private Purchaser _purchaser;

        private void Start()
        {
            _purchaser = GameController.Instance.Purchaser;
            _backgroundImage.color = ColorUtility.ScrollOpened;
            _priceBlock.SetActive(false);
        }

        public void UpdateView(AScrollingItem item, bool isFinished)
        {
            if (item.IsUnlocked)
            {
                _backgroundImage.color = ColorUtility.ScrollOpened;
                _priceBlock.SetActive(false);
            }
            else if (isFinished)
            {
                // Only reached for a locked item after the snap ends; the background keeps the
                // colour it was given while the item was moving.
                switch (item.Type)
                {
                    case ItemType.CaseReward:
                        _button.enabled = true;
                        // The price is looked up by the item's Name.
                        _priceText.text = "BUY " + _purchaser.GetPrice(item.Name);
                        break;

                    case ItemType.DailyReward:
                        _button.enabled = false;
                        _priceText.text = "DAILY REWARD";
                        break;

                    // Video items keep whatever button state and text the block already had.
                    case ItemType.VideoReward:
                        break;

                    default:
                        break;
                }

                _priceBlock.SetActive(true);
            }
            else
            {
                // While a locked item passes the centre, only the background changes and the price
                // block stays as it was.
                _backgroundImage.color = ColorUtility.ScrollBuy;
            }
        }

        public void Clear()
        {
            _backgroundImage.color = ColorUtility.ScrollOpened;
            _priceBlock.SetActive(false);
        }

        public void HideButton()
        {
            _priceBlock.SetActive(false);
        }
    }
}
