using Assets.Scripts.Menu.FooterPanel;
using UnityEngine;

namespace Assets.Scripts.Menu.Panels
{
    /// <summary>
    /// A menu panel with its footer buttons. Open shows its object and Close hides it.
    /// </summary>
    public abstract class APanel : MonoBehaviour
    {
        public UpdateEventsModel UpdateEventsModel;

        public MenuUiController MenuUiController { get; set; }

        public virtual void Open()
        {
            gameObject.SetActive(true);
        }

        public virtual void Close()
        {
            gameObject.SetActive(false);
        }

        public abstract MenuPanelType GetPanelType();
    }
}
