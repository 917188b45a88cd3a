/*
 * Menu panel with no behaviour of its own: opening and closing defer to the base panel, and it
 * reports the FacebookConnect type.
 */
namespace Assets.Scripts.Menu.Panels
{
    public class FacebookPanel : APanel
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
    }
}
