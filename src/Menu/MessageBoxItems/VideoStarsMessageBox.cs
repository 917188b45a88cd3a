/*
 * Message box item whose type is WatchVideo; clicking it starts a rewarded video and passes null
 * as the completion callback.
 */
using Assets.Scripts.Game;
using UnityEngine;

namespace Assets.Scripts.Menu.MessageBoxItems
{
    [CreateAssetMenu(fileName = "VideoStars", menuName = "MessageBox/VideoStars")]
    public class VideoStarsMessageBox : MessageBoxItem
    {
        public override void Action()
        {
            GameController.Instance.AdvertisingManager.WatchRewardedVideo(null);
        }
    
        public override MessageBoxItemType GetItemType()
        {
            return MessageBoxItemType.WatchVideo;
        }
    }
}
