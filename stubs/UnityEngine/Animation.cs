// Stand-in for UnityEngine's legacy Animation (the engine cannot be had here): clips with length,
// events and "m_IsActive" curves; states with speed/time/wrapMode; ticked once per frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public struct Keyframe
    {
        private float _time;
        private float _value;

        public Keyframe(float time, float value)
        {
            _time = time;
            _value = value;
        }

        public float time { get { return _time; } set { _time = value; } }
        public float value { get { return _value; } set { _value = value; } }
    }

    // Keys are joined by straight lines (tangents are not kept); outside the keys the end values hold.
    public class AnimationCurve
    {
        private Keyframe[] _keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public AnimationCurve() : this(new Keyframe[0]) { }

        public Keyframe[] keys
        {
            get { return (Keyframe[]) _keys.Clone(); }
            set
            {
                _keys = value == null ? new Keyframe[0] : (Keyframe[]) value.Clone();
                Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length { get { return _keys.Length; } }

        public float Evaluate(float time)
        {
            if (_keys.Length == 0) return 0;
            if (time <= _keys[0].time) return _keys[0].value;
            var last = _keys[_keys.Length - 1];
            if (time >= last.time) return last.value;
            for (var i = 1; i < _keys.Length; i++)
            {
                var b = _keys[i];
                if (time > b.time) continue;
                var a = _keys[i - 1];
                if (b.time <= a.time) return b.value;
                return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
            }
            return last.value;
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value));
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
    }

    /// <summary>
    /// Holds only the function name and time. Unity's event also carries float, int, string and
    /// object parameters for the called method, and here the method is always called with no
    /// argument.
    /// </summary>
    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public sealed class AnimationClip : Object
    {
        internal sealed class Binding
        {
            public string Path;
            public Type Type;
            public string Property;
            public AnimationCurve Curve;
        }

        private float _length;
        private readonly List<AnimationEvent> _events = new List<AnimationEvent>();
        internal readonly List<Binding> Bindings = new List<Binding>();

        /// <summary>
        /// Defaults to true here. In Unity a clip made with new AnimationClip() is not legacy until
        /// it is set so, and the Animation component does not play non-legacy clips.
        /// </summary>
        public bool legacy { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        // Settable here (Unity derives it from the curves); SetCurve raises it to the curve's last key.
        public float length { get { return _length; } set { _length = value; } }

        public AnimationEvent[] events
        {
            get { return _events.ToArray(); }
            set
            {
                _events.Clear();
                if (value != null) _events.AddRange(value);
                _events.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public void AddEvent(AnimationEvent evt)
        {
            _events.Add(evt);
            _events.Sort((a, b) => a.time.CompareTo(b.time));
        }

        internal List<AnimationEvent> EventList { get { return _events; } }

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            Bindings.RemoveAll(b => b.Path == relativePath && b.Type == type && b.Property == propertyName);
            if (curve == null) return;
            Bindings.Add(new Binding { Path = relativePath ?? "", Type = type, Property = propertyName, Curve = curve });
            if (curve.length > 0) _length = Mathf.Max(_length, curve.keys[curve.length - 1].time);
        }
    }

    /// <summary>
    /// Has no weight, layer or blend mode, so states never mix. Only one state plays at a time,
    /// unlike Unity, which can blend several.
    /// </summary>
    public sealed class AnimationState
    {
        private readonly AnimationClip _clip;
        private readonly string _name;

        internal bool JustStarted;

        internal AnimationState(AnimationClip clip, string name)
        {
            _clip = clip;
            _name = name;
            speed = 1f;
        }

        internal AnimationState CopyState()
        {
            return new AnimationState(_clip, _name)
            {
                enabled = enabled, time = time, speed = speed, wrapMode = wrapMode, JustStarted = JustStarted
            };
        }

        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
        public float time { get; set; }
        public float speed { get; set; }
        public AnimationClip clip { get { return _clip; } }
        public string name { get { return _name; } }
        public float length { get { return _clip.length; } }

        public float normalizedTime
        {
            get { return length > 0 ? time / length : 0; }
            set { time = value * length; }
        }
    }

    public class Animation : Behaviour
    {
        private AnimationClip _clip;
        private List<AnimationState> _states = new List<AnimationState>();

        public AnimationClip clip { get { return _clip; } set { _clip = value; } }

        public void AddClip(AnimationClip clip, string newName)
        {
            _states.RemoveAll(s => s.name == newName);
            _states.Add(new AnimationState(clip, newName));
            if (_clip == null) _clip = clip;
        }

        public AnimationState this[string name] { get { return Find(name); } }

        public bool isPlaying
        {
            get
            {
                foreach (var s in _states) if (s.enabled) return true;
                return false;
            }
        }

        public bool Play() { return Play(PlayMode.StopSameLayer); }

        public bool Play(PlayMode mode)
        {
            if (_clip == null) return false;
            if (Find(_clip.name) == null && !_states.Exists(s => s.clip == _clip)) AddClip(_clip, _clip.name);
            var state = Find(_clip.name) ?? _states.Find(s => s.clip == _clip);
            return Play(state.name, mode);
        }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        // Stops (and rewinds) the others; a state already playing goes on from where it is.
        public bool Play(string animation, PlayMode mode)
        {
            var state = Find(animation);
            if (state == null) return false;
            foreach (var s in _states)
                if (s != state && s.enabled) StopState(s);
            if (!state.enabled)
            {
                state.enabled = true;
                state.JustStarted = true;
                Sample(state);
            }
            return true;
        }

        public void Stop()
        {
            foreach (var s in _states) StopState(s);
        }

        public void Stop(string name)
        {
            var state = Find(name);
            if (state != null) StopState(state);
        }

        private static void StopState(AnimationState s)
        {
            s.enabled = false;
            s.time = 0;
        }

        private AnimationState Find(string name)
        {
            foreach (var s in _states) if (s.name == name) return s;
            return null;
        }

        internal override void OnCloned(Component original)
        {
            var copy = new List<AnimationState>();
            foreach (var s in ((Animation) original)._states) copy.Add(s.CopyState());
            _states = copy;
        }

        internal void Tick(float dt)
        {
            foreach (var state in _states.ToArray())
            {
                if (!state.enabled || this == null || !isActiveAndEnabled) continue;
                Advance(state, dt);
            }
        }

        private void Advance(AnimationState state, float dt)
        {
            var length = state.length;
            var prev = state.time;
            var now = prev + state.speed * dt;
            var start = state.JustStarted;
            state.JustStarted = false;
            var mode = state.wrapMode == WrapMode.Default ? state.clip.wrapMode : state.wrapMode;

            // PingPong is handled like Loop here. Time wraps back to the start instead of running
            // backwards as it does in Unity.
            if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
            {
                if (length <= 0)
                {
                    state.time = 0;
                    Sample(state);
                    return;
                }
                var wrapped = now % length;
                if (wrapped < 0) wrapped += length;
                state.time = wrapped;
                Sample(state);
                if (state.speed >= 0)
                {
                    if (now <= length) FireEvents(state, prev, now, start);
                    else
                    {
                        FireEvents(state, prev, length, start);
                        FireEvents(state, 0, wrapped, true);
                    }
                }
                else
                {
                    if (now >= 0) FireEvents(state, prev, now, start);
                    else
                    {
                        FireEvents(state, prev, 0, start);
                        FireEvents(state, length, wrapped, true);
                    }
                }
                return;
            }

            // Clamp shares Once's value in the enum, so both stop and rewind at an end. In Unity,
            // Once also rewinds, while ClampForever keeps sampling the last frame.
            var ended = state.speed > 0 && now >= length || state.speed < 0 && now <= 0;
            var clamped = Mathf.Clamp(now, 0, Mathf.Max(length, 0));
            state.time = clamped;
            Sample(state);
            FireEvents(state, prev, clamped, start);
            // Once (and Default): stops at either end and rewinds; ClampForever holds there playing.
            if (ended && mode != WrapMode.ClampForever && state.enabled && state.time == clamped) StopState(state);
        }

        private void FireEvents(AnimationState state, float from, float to, bool includeFrom)
        {
            var events = state.clip.EventList;
            if (events.Count == 0) return;
            var list = new List<AnimationEvent>();
            foreach (var e in events)
            {
                var inside = to >= from
                    ? (e.time > from || includeFrom && e.time == from) && e.time <= to
                    : (e.time < from || includeFrom && e.time == from) && e.time >= to;
                if (inside) list.Add(e);
            }
            if (to < from) list.Reverse();
            foreach (var e in list)
                if (this != null && !string.IsNullOrEmpty(e.functionName)) SendMessage(e.functionName);
        }

        // Only the "m_IsActive" property is animated: value above 0.5 makes the bound object active.
        private void Sample(AnimationState state)
        {
            foreach (var binding in state.clip.Bindings)
            {
                if (binding.Property != "m_IsActive") continue;
                var target = FindPath(transform, binding.Path);
                if (target == null) continue;
                var active = binding.Curve.Evaluate(state.time) > 0.5f;
                if (target.gameObject.activeSelf != active) target.gameObject.SetActive(active);
            }
        }

        private static Transform FindPath(Transform root, string path)
        {
            if (string.IsNullOrEmpty(path)) return root;
            var current = root;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                for (var i = 0; i < current.childCount; i++)
                {
                    var child = current.GetChild(i);
                    if (child.name == part) { next = child; break; }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }
    }

    // Not Unity API: the host's per-frame step of every active, enabled Animation.
    internal static class AnimationSystem
    {
        internal static void Tick(float dt)
        {
            if (dt == 0) return;
            var list = new List<Animation>();
            foreach (var a in Object.Live<Animation>()) list.Add(a);
            foreach (var a in list)
                if (a != null && a.isActiveAndEnabled) a.Tick(dt);
        }
    }
}
