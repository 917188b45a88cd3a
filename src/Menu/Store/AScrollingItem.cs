/*
 * Base data for an entry in a store snap scroller; SnapScroll sets Index to the entry's place in
 * its prefab array and reads IsUnlocked to grey out locked icons.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Menu.Store
{
    public abstract class AScrollingItem : MonoBehaviour
    {
        public string Name;
        public ItemType Type;
        public int VideoCount;
        public Image Icon;

        [Space]
        public GameObject Prefab;
        public RectTransform Rect;

        [HideInInspector]
        public bool IsUnlocked;
        [HideInInspector]
        public int Index;
        [HideInInspector]
        public int VideoToUnlock;
    }
}
