/*
 * Base asset for a message box item: optional sprites and text to display, a click action and its
 * type key.
 */
using UnityEngine;

namespace Assets.Scripts.Menu.MessageBoxItems
{
    public abstract class MessageBoxItem : ScriptableObject
    {
        public Sprite LeftSprite;
        public string MidText;
        public Sprite RightSprite;

        public abstract void Action();
        public abstract MessageBoxItemType GetItemType();
    }
}
