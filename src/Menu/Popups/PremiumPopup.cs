/*
 * Premium popup whose Initialize fills the price label with the store price of the premium
 * product.
 */
using Assets.Scripts.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Menu.Popups
{
    public class PremiumPopup : Popup
    {
        [SerializeField] private Text _priceText;

        public override void Initialize()
        {
            _priceText.text = GameController.Instance.Purchaser.GetPrice("premium");
        }
    }
}
