/*
 * Message box entry that opens the Facebook page through the game's Socials service.
 */
using Assets.Scripts.Game;
using UnityEngine;

namespace Assets.Scripts.Menu.MessageBoxItems 
{
    [CreateAssetMenu(fileName = "Facebook", menuName = "MessageBox/Facebook")]
    public class FacebookMessageBox : MessageBoxItem
    {
        public override void Action()
        {
            GameController.Instance.Socials.OpenFacebook();
        }

        /// <summary>
        /// Type key that identifies this entry as the Facebook prompt.
        /// </summary>
        public override MessageBoxItemType GetItemType()
        {
            return MessageBoxItemType.Facebook;
        }
    }
}
