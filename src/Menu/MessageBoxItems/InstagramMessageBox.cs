/*
 * Message box entry that opens Instagram through the game's Socials service.
 */
using Assets.Scripts.Game;
using UnityEngine;

namespace Assets.Scripts.Menu.MessageBoxItems 
{
    [CreateAssetMenu(fileName = "Instagram", menuName = "MessageBox/Instagram")]
    public class InstagramMessageBox : MessageBoxItem
    {
        public override void Action()
        {
            GameController.Instance.Socials.OpenInstagram();
        }

        /// <summary>
        /// Type key that identifies this entry as the Instagram prompt.
        /// </summary>
        public override MessageBoxItemType GetItemType()
        {
            return MessageBoxItemType.Instagram;
        }
    }
}
