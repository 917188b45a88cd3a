// Stand-in for UnityEngine.RectTransform (the engine cannot be had here): a Transform with a size.
// No layout is run: localPosition is the pivot's place in the parent; anchoredPosition is it measured
// from the anchor point in the parent's rect; rect grows with the parent only for split anchors.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Rect rect
        {
            get
            {
                var size = sizeDelta;
                if (m_Parent is RectTransform p)
                {
                    var ps = p.rect.size;
                    size += new Vector2(ps.x * (anchorMax.x - anchorMin.x), ps.y * (anchorMax.y - anchorMin.y));
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        Vector2 AnchorPoint()
        {
            if (!(m_Parent is RectTransform p)) return Vector2.zero;
            var r = p.rect;
            var a = new Vector2(r.x + r.width * anchorMin.x, r.y + r.height * anchorMin.y);
            var b = new Vector2(r.x + r.width * anchorMax.x, r.y + r.height * anchorMax.y);
            return new Vector2(a.x + (b.x - a.x) * pivot.x, a.y + (b.y - a.y) * pivot.y);
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)m_LocalPosition - AnchorPoint();
            set { var p = AnchorPoint() + value; m_LocalPosition = new Vector3(p.x, p.y, m_LocalPosition.z); }
        }
    }
}
