// Stand-in for UnityEngine.UI and the font types it uses (the engine cannot be had here): nothing is
// drawn or laid out; components keep their values. A font's glyphs each advance half the font size.
using UnityEngine.Events;

namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        public int advance;
    }

    public class Font : Object
    {
        // The builtin font a new Text starts with (as Unity's editor gives it Arial).
        internal static readonly Font Builtin = new Font("Arial");

        public Font() { }

        public Font(string name)
        {
            this.name = name;
        }

        // Size used when 0 is asked for.
        public int fontSize { get { return 16; } }

        public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }

        // Every character advances half the size (rounded up), in pixels.
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
        {
            if (size <= 0) size = fontSize;
            info = new CharacterInfo { index = ch, size = size, style = style, advance = (size + 1) / 2 };
            return true;
        }
    }

    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private Color _color = Color.white;
        private Material _material;

        public virtual Color color { get { return _color; } set { _color = value; } }
        public virtual Material material { get { return _material; } set { _material = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private string _text = "";
        private Font _font = Font.Builtin;
        private int _fontSize = 14;

        public virtual string text { get { return _text; } set { _text = value ?? ""; } }
        public Font font { get { return _font; } set { _font = value; } }
        public int fontSize { get { return _fontSize; } set { _fontSize = value; } }

    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }

        // Size of the sprite in pixels (at the reference 100 pixels per unit).
        public override void SetNativeSize()
        {
            var rect = rectTransform;
            if (sprite == null || rect == null) return;
            var scale = 100f / sprite.pixelsPerUnit;
            rect.sizeDelta = new Vector2(sprite.rect.width * scale, sprite.rect.height * scale);
        }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return _onClick; } set { _onClick = value; } }

        // A copy gets its own event (with the same listeners), as Unity's serialised copy would.
        internal override void OnCloned(Component original)
        {
            _onClick = new ButtonClickedEvent();
            _onClick.CopyListenersFrom(((Button) original)._onClick);
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        private float _value;
        private SliderEvent _onValueChanged = new SliderEvent();

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public SliderEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        // Setting a new value (clamped to min..max) calls onValueChanged.
        public float value
        {
            get { return _value; }
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (v == _value) return;
                _value = v;
                _onValueChanged.Invoke(v);
            }
        }

        internal override void OnCloned(Component original)
        {
            _onValueChanged = new SliderEvent();
            _onValueChanged.CopyListenersFrom(((Slider) original)._onValueChanged);
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public bool inertia { get; set; } = true;
        public Vector2 velocity { get; set; }
    }
}
