/*
 * Message box item of type Twitter; clicking it asks the social service on GameController to open
 * Twitter.
 */
using Assets.Scripts.Game;
using UnityEngine;

namespace Assets.Scripts.Menu.MessageBoxItems
{
    [CreateAssetMenu(fileName = "Twitter", menuName = "MessageBox/Twitter")]
    public class TwitterMessageBox : MessageBoxItem
    {
        public override void Action()
        {
            GameController.Instance.Socials.OpenTwitter();
        }
        
        public override MessageBoxItemType GetItemType()
        {
            return MessageBoxItemType.Twitter;
        }
    }
}
