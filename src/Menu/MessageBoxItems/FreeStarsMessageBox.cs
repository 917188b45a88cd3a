/*
 * Message box asset registered under the FreeStars item type.
 */
using UnityEngine;
using UnityEngine.Analytics;

namespace Assets.Scripts.Menu.MessageBoxItems
{
    [CreateAssetMenu(fileName = "FreeStars", menuName = "MessageBox/FreeStars")]
    public class FreeStarsMessageBox : MessageBoxItem
    {
        public override void Action()
        {
        }

        /// <summary>
        /// Type key that identifies this entry as the free stars offer.
        /// </summary>
        public override MessageBoxItemType GetItemType()
        {
            return MessageBoxItemType.FreeStars;
        }
    }
}
