// Stand-in for UnityEngine's 2D physics (the engine cannot be had here): Rigidbody2D motion, circle
// contacts with trigger/collision messages, OverlapCircleAll and LayerMask over a names table.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Motion, contacts and overlap queries here are much simpler than Unity's 2D physics. Every
    /// collider counts as a circle, and Simulate steps the bodies and then raises OnTrigger and
    /// OnCollision Enter, Stay and Exit messages from this step's overlapping pairs compared with
    /// the last step's. Unlike Unity, overlapping bodies are never pushed apart: contacts only send
    /// messages.
    /// </summary>
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public struct LayerMask
    {
        // Not Unity API: the layer names table (Unity keeps it in the project settings).
        // Builtin layers 0..5 as in Unity, plus the project's user layers.
        public static readonly string[] Names = new string[32];

        static LayerMask()
        {
            Names[0] = "Default";
            Names[1] = "TransparentFX";
            Names[2] = "Ignore Raycast";
            Names[4] = "Water";
            Names[5] = "UI";
            Names[8] = "Forcible";
            Names[9] = "CharacterView";
        }

        private int _mask;

        public int value { get { return _mask; } set { _mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask._mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { _mask = intVal }; }

        public static int NameToLayer(string layerName)
        {
            for (var i = 0; i < Names.Length; i++)
                if (Names[i] != null && Names[i] == layerName) return i;
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            var mask = 0;
            foreach (var name in layerNames)
            {
                var layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }

    /// <summary>
    /// Unlike Unity, where a dynamic body falls under Physics2D.gravity and slows by its drag, no
    /// gravity or drag acts in this stub. Forces added with ForceMode2D.Force change the velocity
    /// only at the next Simulate call, and then the accumulated force is cleared.
    /// </summary>
    public class Rigidbody2D : Component
    {
        private Vector2 _velocity;
        private float _angularVelocity;
        private float _mass = 1f;
        private Vector2 _force;

        public Vector2 velocity { get { return _velocity; } set { _velocity = value; } }
        public float angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; } }
        public float mass { get { return _mass; } set { _mass = value; } }
        // A kinematic body moves by its velocity alone: forces do not reach it.
        public bool isKinematic { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Impulse) _velocity += force / _mass;
            else _force += force;
        }

        internal void Step(float dt)
        {
            _velocity += _force / _mass * dt;
            _force = Vector2.zero;
            var t = transform;
            if (_velocity.x != 0 || _velocity.y != 0)
                t.position += new Vector3(_velocity.x, _velocity.y, 0) * dt;
            if (_angularVelocity != 0)
                t.rotation = Quaternion.Euler(0, 0, _angularVelocity * dt) * t.rotation;
        }
    }

    public class Collider2D : Behaviour
    {
        private bool _isTrigger;
        private Vector2 _offset;

        public bool isTrigger { get { return _isTrigger; } set { _isTrigger = value; } }
        public Vector2 offset { get { return _offset; } set { _offset = value; } }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                var r = WorldRadius;
                return new Bounds(WorldCenter, new Vector3(r * 2, r * 2, 0));
            }
        }

        internal Vector3 WorldCenter { get { return transform.TransformPoint(new Vector3(_offset.x, _offset.y, 0)); } }

        // A plain Collider2D counts as a circle of radius 0.5 (a unit box's half width) times the scale.
        internal virtual float LocalRadius { get { return 0.5f; } }

        internal float WorldRadius
        {
            get
            {
                var s = transform.lossyScale;
                return LocalRadius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        private float _radius = 0.5f;

        public float radius { get { return _radius; } set { _radius = value; } }

        internal override float LocalRadius { get { return _radius; } }
    }

    public struct ContactPoint2D
    {
        internal Vector2 _point;

        public Vector2 point { get { return _point; } }
    }

    public class Collision2D
    {
        internal Collider2D _collider;
        internal Collider2D _otherCollider;
        internal ContactPoint2D[] _contacts;

        public Collider2D collider { get { return _collider; } }
        public GameObject gameObject { get { return _collider.gameObject; } }
        public ContactPoint2D[] contacts { get { return _contacts; } }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        private struct Pair : IEquatable<Pair>
        {
            public Collider2D A, B;
            public bool Trigger;

            public bool Equals(Pair o)
            {
                return Trigger == o.Trigger && (ReferenceEquals(A, o.A) && ReferenceEquals(B, o.B) || ReferenceEquals(A, o.B) && ReferenceEquals(B, o.A));
            }
            public override bool Equals(object obj) { return obj is Pair p && Equals(p); }
            public override int GetHashCode()
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(A)
                       + System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(B) + (Trigger ? 1 : 0);
            }
        }

        private static List<Pair> _contacts = new List<Pair>();

        internal static void ResetState()
        {
            _contacts = new List<Pair>();
        }

        /// <summary>
        /// The layer collision matrix is not consulted here, unlike Unity, so any two layers make
        /// contacts. A pair of kinematic bodies also makes contacts, where Unity by default gives
        /// none.
        /// </summary>
        public static bool Simulate(float step)
        {
            if (step <= 0) return false;

            foreach (var rb in new List<Rigidbody2D>(Object.Live<Rigidbody2D>()))
                if (rb != null) rb.Step(step);

            var colliders = new List<Collider2D>();
            foreach (var c in Object.Live<Collider2D>())
                if (c.enabled) colliders.Add(c);
            var bodies = new Rigidbody2D[colliders.Count];
            var centers = new Vector2[colliders.Count];
            var radii = new float[colliders.Count];
            for (var i = 0; i < colliders.Count; i++)
            {
                bodies[i] = colliders[i].attachedRigidbody;
                centers[i] = colliders[i].WorldCenter;
                radii[i] = colliders[i].WorldRadius;
            }

            var current = new List<Pair>();
            var currentSet = new HashSet<Pair>();
            for (var i = 0; i < colliders.Count; i++)
            for (var j = i + 1; j < colliders.Count; j++)
            {
                if (bodies[i] == null && bodies[j] == null) continue;
                if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
                var r = radii[i] + radii[j];
                if ((centers[i] - centers[j]).sqrMagnitude >= r * r) continue;
                var pair = new Pair { A = colliders[i], B = colliders[j], Trigger = colliders[i].isTrigger || colliders[j].isTrigger };
                current.Add(pair);
                currentSet.Add(pair);
            }

            var previous = _contacts;
            var previousSet = new HashSet<Pair>(previous);
            _contacts = current;

            foreach (var pair in previous)
                if (!currentSet.Contains(pair)) Dispatch(pair, "Exit");
            foreach (var pair in current)
                Dispatch(pair, previousSet.Contains(pair) ? "Stay" : "Enter");
            return true;
        }

        private static void Dispatch(Pair pair, string phase)
        {
            if (pair.Trigger)
            {
                var message = "OnTrigger" + phase + "2D";
                SendTo(pair.A, message, pair.B);
                SendTo(pair.B, message, pair.A);
            }
            else
            {
                var message = "OnCollision" + phase + "2D";
                SendTo(pair.A, message, MakeCollision(pair.A, pair.B));
                SendTo(pair.B, message, MakeCollision(pair.B, pair.A));
            }
        }

        private static Collision2D MakeCollision(Collider2D self, Collider2D other)
        {
            var contacts = new ContactPoint2D[0];
            if (self != null && other != null)
            {
                Vector2 a = self.WorldCenter, b = other.WorldCenter;
                var delta = b - a;
                var distance = delta.magnitude;
                var dir = distance > 0 ? delta / distance : Vector2.up;
                // Midway across the overlap of the two circles.
                var point = a + dir * ((distance + self.WorldRadius - other.WorldRadius) / 2);
                contacts = new[] { new ContactPoint2D { _point = point } };
            }
            return new Collision2D { _collider = other, _otherCollider = self, _contacts = contacts };
        }

        // Sends to the collider's GameObject and, when the rigidbody sits on another object (a parent),
        // to that one too.
        private static void SendTo(Collider2D self, string message, object arg)
        {
            if (self == null) return;
            var go = self.gameObject;
            SystemsMessages.Send(go, message, arg);
            var rb = self.attachedRigidbody;
            if (rb != null && !ReferenceEquals(rb.gameObject, go)) SystemsMessages.Send(rb.gameObject, message, arg);
        }

        /// <summary>
        /// Each collider is tested as its circle, unlike Unity, which uses the collider's real
        /// shape, so a box collider can be reported by this stub where Unity would not report it,
        /// or the other way round.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            var result = new List<Collider2D>();
            foreach (var c in Object.Live<Collider2D>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector2 d = (Vector2) c.WorldCenter - point;
                var r = c.WorldRadius + radius;
                if (d.sqrMagnitude <= r * r) result.Add(c);
            }
            return result.ToArray();
        }
    }

    // Calls a message (found as the host finds lifecycle messages) on every active and enabled
    // MonoBehaviour of a GameObject; used for physics messages.
    internal static class SystemsMessages
    {
        internal static void Send(GameObject go, string name, object arg)
        {
            if (go == null) return;
            foreach (var mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb == null || !mb.isActiveAndEnabled) continue;
                var method = EngineHost.FindMessage(mb.GetType(), name);
                if (method != null) EngineHost.Call(mb, method, arg);
            }
        }
    }
}
