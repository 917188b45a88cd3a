/*
 * Kinds of menu panel; each APanel reports its own through GetPanelType.
 */
namespace Assets.Scripts.Menu.Panels
{
    public enum MenuPanelType
    {
        Main,
        Store,
        Statistics,
        FacebookConnect,
        FacebookLogged
    }
}
