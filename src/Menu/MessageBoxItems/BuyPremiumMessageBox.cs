/*
 * Message box entry that opens the premium purchase popup when the player acts on it.
 */
using Assets.Scripts.Game;
using UnityEngine;

namespace Assets.Scripts.Menu.MessageBoxItems
{
    [CreateAssetMenu(fileName = "BuyPremium", menuName = "MessageBox/BuyPremium")]
    public class BuyPremiumMessageBox : MessageBoxItem
    {
        public override void Action()
        {
            GameController.Instance.PopupController.OpenPremium();
        }

        /// <summary>
        /// Type key that identifies this entry as the premium offer.
        /// </summary>
        public override MessageBoxItemType GetItemType()
        {
            return MessageBoxItemType.PremiumPropose;
        }
    }
}
