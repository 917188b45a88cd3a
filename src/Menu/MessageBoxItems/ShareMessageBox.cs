/*
 * Message box item that reports the Share type; its click action writes a debug log message.
 */
using UnityEngine;

namespace Assets.Scripts.Menu.MessageBoxItems
{
    [CreateAssetMenu(fileName = "Share", menuName = "MessageBox/Share")]
    public class ShareMessageBox : MessageBoxItem
    {
        public override void Action()
        {
            Debug.Log("Share");
        }
        
        public override MessageBoxItemType GetItemType()
        {
            return MessageBoxItemType.Share;
        }
    }
}
