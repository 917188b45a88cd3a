/*
 * Main menu panel that switches the scene environment and the control area together with itself:
 * both are shown before the base open and hidden after the base close.
 */
using UnityEngine;

namespace Assets.Scripts.Menu.Panels
{
    public class MainPanel : APanel
    {
        [Space]
        [SerializeField] private GameObject _enviroment;
        [SerializeField] private GameObject _controlArea;

        #region APanels overrides

        public override void Open()
        {
            _enviroment.SetActive(true);
            _controlArea.SetActive(true);
            base.Open();
        }

        public override void Close()
        {
            base.Close();
            _controlArea.SetActive(false);
            _enviroment.SetActive(false);
        }

        public override MenuPanelType GetPanelType()
        {
            return MenuPanelType.Main;
        }

        #endregion
    }
}
