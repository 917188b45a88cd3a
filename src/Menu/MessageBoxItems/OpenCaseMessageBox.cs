/*
 * Message box item of type OpenCase. Clicking it starts the menu controller's case-opening
 * coroutine on GameController, because an asset cannot host a coroutine itself.
 */
using Assets.Scripts.Game;
using UnityEngine;

namespace Assets.Scripts.Menu.MessageBoxItems
{
    [CreateAssetMenu(fileName = "OpenCase", menuName = "MessageBox/OpenCase")]
    public class OpenCaseMessageBox : MessageBoxItem
    {
        public override void Action()
        {
            GameController.Instance.StartCoroutine(GameController.Instance.MenuUiController.OpenCase());
        }

        public override MessageBoxItemType GetItemType()
        {
            return MessageBoxItemType.OpenCase;
        }
    }
}
