// Stand-in for UnityEngine's rendering types (the engine cannot be had here): nothing is drawn;
// renderers keep their values, isVisible tests the bounds against Camera.main's orthographic view.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Nothing is drawn: textures, materials and renderers only keep their values. Renderer bounds
    /// come from the sprite's local bounds through the transform, or are a point where there is no
    /// sprite. Particle systems only track whether they are playing and never emit particles.
    /// </summary>
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }

    public class Texture : Object
    {
        private int _width;
        private int _height;

        protected Texture() { }

        public virtual int width { get { return _width; } set { _width = value; } }
        public virtual int height { get { return _height; } set { _height = value; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Shader : Object
    {
        private Shader() { }

        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which gives null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            this.shader = shader;
            color = Color.white;
        }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            name = source.name;
        }

        public Shader shader { get; set; }
        public Color color { get; set; }
    }

    public sealed class Sprite : Object
    {
        private Texture2D _texture;
        private Rect _rect;
        private Vector2 _pivot;
        private float _pixelsPerUnit;

        private Sprite() { }

        // pivot is given normalised (0..1), as in Unity; Sprite.pivot answers it in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                _texture = texture,
                _rect = rect,
                _pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                _pixelsPerUnit = pixelsPerUnit
            };
        }

        public Texture2D texture { get { return _texture; } }
        public Rect rect { get { return _rect; } }
        public Vector2 pivot { get { return _pivot; } }
        public float pixelsPerUnit { get { return _pixelsPerUnit; } }

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(_rect.width / _pixelsPerUnit, _rect.height / _pixelsPerUnit, 0);
                var center = new Vector3((_rect.width / 2 - _pivot.x) / _pixelsPerUnit, (_rect.height / 2 - _pivot.y) / _pixelsPerUnit, 0);
                return new Bounds(center, size);
            }
        }
    }

    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material _material;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        public string sortingLayerName { get; set; } = "Default";
        public Material material { get { return _material; } set { _material = value; } }

        // The sprite's local bounds (others: a point at the transform).
        internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }

        public Bounds bounds
        {
            get
            {
                var local = LocalBounds;
                Vector3 min = local.min, max = local.max;
                var t = transform;
                var first = true;
                var result = new Bounds();
                foreach (var corner in new[]
                         {
                             new Vector3(min.x, min.y, 0), new Vector3(max.x, min.y, 0),
                             new Vector3(min.x, max.y, 0), new Vector3(max.x, max.y, 0)
                         })
                {
                    var p = t.TransformPoint(corner);
                    if (first) { result = new Bounds(p, Vector3.zero); first = false; }
                    else result.Encapsulate(p);
                }
                return result;
            }
        }

        /// <summary>
        /// Unlike Unity, where isVisible is true while any camera, the scene view included, renders
        /// the object, this stub asks only whether the bounds' rectangle meets Camera.main's
        /// viewport, ignoring depth and clip planes.
        /// </summary>
        public bool isVisible
        {
            get
            {
                if (this == null || !_enabled || !gameObject.activeInHierarchy) return false;
                var camera = Camera.main;
                if (camera == null) return false;
                var b = bounds;
                Vector3 min = b.min, max = b.max;
                float vxMin = float.MaxValue, vxMax = float.MinValue, vyMin = float.MaxValue, vyMax = float.MinValue;
                foreach (var corner in new[]
                         {
                             new Vector3(min.x, min.y, 0), new Vector3(max.x, min.y, 0),
                             new Vector3(min.x, max.y, 0), new Vector3(max.x, max.y, 0)
                         })
                {
                    var v = camera.WorldToViewportPoint(corner);
                    vxMin = Mathf.Min(vxMin, v.x);
                    vxMax = Mathf.Max(vxMax, v.x);
                    vyMin = Mathf.Min(vyMin, v.y);
                    vyMax = Mathf.Max(vyMax, v.y);
                }
                return vxMax >= 0 && vxMin <= 1 && vyMax >= 0 && vyMin <= 1;
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        private Sprite _sprite;
        private Color _color = Color.white;

        public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
        public Color color { get { return _color; } set { _color = value; } }

        internal override Bounds LocalBounds { get { return _sprite != null ? _sprite.bounds : base.LocalBounds; } }
    }

    public sealed class SpriteMask : Renderer
    {
        private Sprite _sprite;

        public Sprite sprite { get { return _sprite; } set { _sprite = value; } }

        internal override Bounds LocalBounds { get { return _sprite != null ? _sprite.bounds : base.LocalBounds; } }
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];

        public int positionCount
        {
            get { return _positions.Length; }
            set { System.Array.Resize(ref _positions, Mathf.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
        public Vector3 GetPosition(int index) { return _positions[index]; }

        internal override void OnCloned(Component original)
        {
            _positions = (Vector3[]) _positions.Clone();
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float widthMultiplier { get; set; } = 1f;

        /// <summary>
        /// The body is empty because this stub keeps no trail points, unlike Unity, where Clear
        /// removes the points already laid down.
        /// </summary>
        public void Clear() { }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public SpriteMaskInteraction maskInteraction { get; set; }
    }

    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            private ParticleSystemCurveMode _mode;
            private float _min;
            private float _max;

            public MinMaxCurve(float constant)
            {
                _mode = ParticleSystemCurveMode.Constant;
                _min = 0;
                _max = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                _mode = ParticleSystemCurveMode.TwoConstants;
                _min = min;
                _max = max;
            }

            public ParticleSystemCurveMode mode { get { return _mode; } set { _mode = value; } }
            public float constant { get { return _max; } set { _max = value; } }
            public float constantMin { get { return _min; } set { _min = value; } }
            public float constantMax { get { return _max; } set { _max = value; } }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        // Writes through to its system, as Unity's module structs do.
        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system) { _system = system; }


            // The multiplier is the constant (the upper constant for two constants).
            public float startSizeMultiplier
            {
                get { return _system._startSize.constantMax; }
                set { _system._startSize.constantMax = value; }
            }

            public float startLifetimeMultiplier
            {
                get { return _system._startLifetime.constantMax; }
                set { _system._startLifetime.constantMax = value; }
            }
        }

        private MinMaxCurve _startSize = new MinMaxCurve(1f);
        private MinMaxCurve _startLifetime = new MinMaxCurve(5f);
        private bool _isPlaying;

        public MainModule main { get { return new MainModule(this); } }
        public bool isPlaying { get { return _isPlaying; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var ps in Systems(withChildren)) ps._isPlaying = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var ps in Systems(withChildren)) ps._isPlaying = false; }
        /// <summary>
        /// There are no particles in this stub to remove, unlike Unity, where Clear removes the
        /// particles alive in the system.
        /// </summary>
        public void Clear() { }
        public void Clear(bool withChildren) { }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
