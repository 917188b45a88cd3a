/*
 * Inspector-editable settings for one footer button: visibility, icon, click event, label and
 * background color.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Menu.FooterPanel
{
    [Serializable]
    public class UpdateEventData
    {
        public bool IsActive;
        public Sprite Sprite;
        public UnityEvent Event;
        public string Text;
        public Color32 Color;
        /// <summary>
        /// Set at runtime by MenuUiController (for example "Twerk" or "Pulse" on the store's middle
        /// button), so it is hidden from the inspector.
        /// </summary>
        [HideInInspector]
        public string AdditionalAnimationName;
    }
}
