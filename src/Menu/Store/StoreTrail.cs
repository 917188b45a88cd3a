/*
 * Empty store item type for trails, used by the trail scroller.
 */
namespace Assets.Scripts.Menu.Store
{
    public class StoreTrail : AScrollingItem
    {
    }
}
