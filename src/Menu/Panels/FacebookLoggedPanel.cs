/*
 * Menu panel shown while logged in to Facebook. Logging out returns to the connect panel, sharing
 * passes straight to the Facebook manager, and opening and closing only defer to the base panel.
 */
using Assets.Scripts.Game;

namespace Assets.Scripts.Menu.Panels
{
    public class FacebookLoggedPanel: APanel
    {
        #region APanels overrides

        public override void Open()
        {
            base.Open();
        }

        public override void Close()
        {
            base.Close();
        }

        public override MenuPanelType GetPanelType()
        {
            return MenuPanelType.FacebookLogged;
        }

        #endregion

        public void LogOut()
        {
            GameController.Instance.FacebookManager.LogOut();
            MenuUiController.OpenPanel(MenuPanelType.FacebookConnect);
        }

        public void Share()
        {
            GameController.Instance.FacebookManager.Share();
        }
    }
}
