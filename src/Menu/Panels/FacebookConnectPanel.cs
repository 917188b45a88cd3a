/*
 * Menu panel for connecting to Facebook. Login hands the request to the Facebook manager; on
 * success the callback logs a signup analytics event, loads the Facebook content and switches to
 * the logged-in panel.
 */
using Assets.Scripts.Game;
using Facebook.Unity;
using UnityEngine.Analytics;

namespace Assets.Scripts.Menu.Panels
{
    public class FacebookConnectPanel: APanel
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
            return MenuPanelType.FacebookConnect;
        }

        #endregion
        
        public void Login()
        {
            GameController.Instance.FacebookManager.Login(LoginCallback);
        }

        private void LoginCallback(ILoginResult result)
        {
            // A cancelled login or any error leaves this panel open and does nothing further.
            if (!result.Cancelled && string.IsNullOrEmpty(result.Error))
            {
                AnalyticsEvent.UserSignup(AuthorizationNetwork.Facebook);
                GameController.Instance.FacebookManager.LoadContent();
                MenuUiController.OpenPanel(MenuPanelType.FacebookLogged);
            }
        }
    }
}
