// Stand-in for UnityEngine.Object (the engine cannot be had here): names, the rule that a destroyed
// object is == null and false as bool, Destroy (at the end of the frame), Instantiate (deep copy of a
// hierarchy) and FindObjectOfType(s).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal int m_Id = ++s_NextId; // creation order
        internal bool m_Destroyed;
        string m_Name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        internal Object CloneRaw()
        {
            var o = (Object)MemberwiseClone();
            o.m_Id = ++s_NextId;
            return o;
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (obj) EngineHost.ScheduleDestroy(obj, t); }

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Instantiate(original, parent, false);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
            => Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
            => Cloner.Clone(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
            => Cloner.Clone(original, parent, false, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Instantiate((Object)original, position, rotation, parent);

        /// <summary>
        /// Looks only at the components that Live collects from EngineHost's component list, not at
        /// game objects as such. Unity also returns active GameObjects when T is GameObject.
        /// FindObjectsOfType below has the same limit.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object => Live<Component>().OfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Live<Component>().OfType<T>().ToArray();

        /// <summary>Every not-destroyed component of type T on an object active in the hierarchy, in creation order.</summary>
        internal static IEnumerable<T> Live<T>() where T : Component
        {
            var list = new List<T>();
            foreach (var c in EngineHost.s_Components)
                if (c is T t && !c.m_Destroyed && c.m_GameObject.activeInHierarchy) list.Add(t);
            return list;
        }

        /// <summary>While an Instantiate runs (e.g. inside OnCloned): the copy of an object of the original
        /// hierarchy, else the object itself.</summary>
    }

    /// <summary>Instantiate's deep copy (see the engine contract).</summary>
    static class Cloner
    {
        static Dictionary<object, object> s_Map;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly HashSet<Type> s_CoreTypes = new HashSet<Type>
            { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        internal static object Map(object o) => o != null && s_Map != null && s_Map.TryGetValue(o, out var m) ? m : o;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = original.CloneRaw();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var srcRoot = original as GameObject ?? ((Component)original).m_GameObject;
            var outer = s_Map;
            s_Map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            try
            {
                var gos = new List<GameObject>();
                var comps = new List<(Component copy, Component orig)>();
                var root = CopyTree(srcRoot, gos, comps);
                root.name = srcRoot.name + "(Clone)";
                foreach (var (copy, _) in comps) FixFields(copy);
                foreach (var (copy, orig) in comps) copy.OnCloned(orig);

                var t = root.m_Transform;
                var src = srcRoot.m_Transform;
                if (parent)
                {
                    t.m_Parent = parent;
                    parent.m_Children.Add(t);
                    if (worldStays && position == null)
                    {
                        t.position = src.position; t.rotation = src.rotation;
                        t.m_LocalScale = Transform.DivideScale(src.lossyScale, parent.lossyScale);
                    }
                }
                else if (position == null)
                {
                    t.m_LocalPosition = src.position;
                    t.m_LocalRotation = src.rotation;
                }
                if (position != null) { t.position = position.Value; t.rotation = rotation.Value; }

                foreach (var go in gos) EngineHost.s_GameObjects.Add(go);
                foreach (var (copy, _) in comps) EngineHost.RegisterComponent(copy);
                if (root.activeInHierarchy) EngineHost.ActivateTree(root);
                return (Object)s_Map[original];
            }
            finally { s_Map = outer; }
        }

        static GameObject CopyTree(GameObject src, List<GameObject> gos, List<(Component, Component)> comps)
        {
            var go = new GameObject(src);
            s_Map[src] = go;
            gos.Add(go);
            foreach (var c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                var copy = (Component)c.CloneRaw();
                copy.m_GameObject = go;
                if (copy is MonoBehaviour mb) { mb.m_Awoken = mb.m_Started = mb.m_EnabledState = false; }
                if (copy is Transform tr) { tr.m_Parent = null; tr.m_Children = new List<Transform>(); go.m_Transform = tr; }
                go.m_Components.Add(copy);
                s_Map[c] = copy;
                comps.Add((copy, c));
            }
            foreach (var child in src.m_Transform.m_Children)
            {
                var childCopy = CopyTree(child.m_GameObject, gos, comps).m_Transform;
                childCopy.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(childCopy);
            }
            return go;
        }

        static FieldInfo[] FieldsOf(Type type)
        {
            if (s_Fields.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !s_CoreTypes.Contains(t); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return s_Fields[type] = list.ToArray();
        }

        static void FixFields(Component copy)
        {
            foreach (var f in FieldsOf(copy.GetType()))
            {
                var v = f.GetValue(copy);
                if (v == null) continue;
                if (v is Object) { var m = Map(v); if (!ReferenceEquals(m, v)) f.SetValue(copy, m); }
                else if (v is Array a)
                {
                    var na = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < na.Length; i++) na.SetValue(Map(na.GetValue(i)), i);
                    f.SetValue(copy, na);
                }
                else if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                {
                    var nl = (IList)Activator.CreateInstance(v.GetType(), list.Count);
                    foreach (var e in list) nl.Add(Map(e));
                    f.SetValue(copy, nl);
                }
            }
        }
    }
}
