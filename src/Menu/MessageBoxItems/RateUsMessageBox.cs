/*
 * Message box item of type RateUs. Clicking it opens the platform rating flow and saves the rated
 * flag at once, which stops the message box from offering rating again.
 */
using Assets.Scripts.DataStore;
using Assets.Scripts.Game;
using UnityEngine;

namespace Assets.Scripts.Menu.MessageBoxItems
{
    [CreateAssetMenu(fileName = "RateUs", menuName = "MessageBox/RateUs")]
    public class RateUsMessageBox : MessageBoxItem
    {
        public override void Action()
        {
            GameController.Instance.PlatformServices.RateUs();
            GameDataManager.Instance.GameData.WasRated = true;
            GameDataManager.Instance.SaveGameData();
        }

        public override MessageBoxItemType GetItemType()
        {
            return MessageBoxItemType.RateUs;
        }
    }
}
