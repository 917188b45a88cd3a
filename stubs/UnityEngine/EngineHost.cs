// Stand-in for the Unity player loop (the engine cannot be had here): the host drives frames of a fixed
// 1/60 s, the lifecycle messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable,
// OnDestroy, OnApplicationFocus, OnApplicationQuit), coroutines and end-of-frame destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Every URL given to Application.OpenURL, in order.</summary>
        public static List<string> OpenedUrls = new List<string>();
        /// <summary>Every exception thrown by a message or a coroutine (logged, then the frame goes on, as in Unity).</summary>
        public static List<Exception> LoggedExceptions = new List<Exception>();

        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<Component> s_Components = new List<Component>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, double at)> s_PendingDestroy = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

        // ---------------------------------------------------------------- frames

        public static void Frame()
        {
            Time.Advance();
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || mb.m_Started || !mb.m_EnabledState) continue;
                mb.m_Started = true;
                Send(mb, "Start");
            }
            if (Time.deltaTime > 0)
            {
                // FixedUpdate and the 2D physics step run exactly once per frame here, with the
                // whole frame's delta. Unity runs as many fixed steps of Time.fixedDeltaTime as
                // the elapsed time calls for, which can be none or several in one frame.
                SendToRunning("FixedUpdate");
                Physics2D.Simulate(Time.deltaTime);
            }
            SendToRunning("Update");
            Coroutine.RunPhase(false);
            AnimationSystem.Tick(Time.deltaTime);
            SendToRunning("LateUpdate");
            Coroutine.RunPhase(true);
            ProcessDestroys();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60.0 - 1e-4);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Focus(bool focus)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Send(mb, "OnApplicationFocus", focus);
        }

        public static void Quit()
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Send(mb, "OnApplicationQuit");
            foreach (var go in s_GameObjects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
            s_PendingDestroy.Clear();
            PlayerPrefs.Save(); // Unity writes the prefs on quit
        }

        public static void Reset()
        {
            foreach (var go in s_GameObjects) go.m_Destroyed = true;
            foreach (var c in s_Components) c.m_Destroyed = true;
            s_GameObjects.Clear();
            s_Components.Clear();
            s_Behaviours.Clear();
            s_PendingDestroy.Clear();
            Coroutine.Reset();
            Time.Reset();
            Screen.width = 1080;
            Screen.height = 1920;
            Application.targetFrameRate = -1;
            OpenedUrls.Clear();
            LoggedExceptions.Clear();
            SystemsState.ResetState();
            PlayerPrefs.Reload();
        }

        // ---------------------------------------------------------------- messages

        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (s_Messages.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return s_Messages[(type, name)] = m;
        }

        internal static void Call(Object target, MethodInfo m, object arg)
        {
            try
            {
                var n = m.GetParameters().Length;
                var r = m.Invoke(target, n == 0 ? null : new[] { arg });
                // Any message that returns an IEnumerator is started as a coroutine here, Update
                // and Awake included. In Unity only some messages, such as Start, can be
                // coroutines, and Update cannot.
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
        }

        static void Send(MonoBehaviour mb, string name, object arg = null)
        {
            var m = FindMessage(mb.GetType(), name);
            if (m != null) Call(mb, m, arg);
        }

        static void SendToRunning(string name)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Started && mb.m_EnabledState) Send(mb, name);
        }

        internal static void LogException(Exception e)
        {
            LoggedExceptions.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        // ---------------------------------------------------------------- lifecycle

        internal static void RegisterComponent(Component c)
        {
            s_Components.Add(c);
            if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
        }

        static List<MonoBehaviour> Behaviours(GameObject root, bool activeOnly)
        {
            var list = new List<MonoBehaviour>();
            void Walk(GameObject go)
            {
                foreach (var c in go.m_Components)
                    if (c is MonoBehaviour mb && !mb.m_Destroyed) list.Add(mb);
                foreach (var child in go.m_Transform.m_Children)
                    if (!activeOnly || child.m_GameObject.m_ActiveSelf) Walk(child.m_GameObject);
            }
            Walk(root);
            list.Sort((a, b) => a.m_Id.CompareTo(b.m_Id));
            return list;
        }

        /// <summary>Awake (once) then OnEnable (when enabled), for a behaviour whose object is active in the hierarchy.</summary>
        internal static void Activate(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
                if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            }
            if (mb.enabled && !mb.m_EnabledState)
            {
                mb.m_EnabledState = true;
                Send(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            Coroutine.Stop(mb, c => true);
            if (!mb.m_EnabledState) return;
            mb.m_EnabledState = false;
            Send(mb, "OnDisable");
        }

        internal static void ActivateTree(GameObject root)
        {
            foreach (var mb in Behaviours(root, true)) Activate(mb);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (nowActive) ActivateTree(go);
            else foreach (var mb in Behaviours(go, false)) Deactivate(mb);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.enabled) Activate(mb);
            else if (mb.m_EnabledState) { mb.m_EnabledState = false; Send(mb, "OnDisable"); }
        }

        // ---------------------------------------------------------------- destruction

        internal static void ScheduleDestroy(Object obj, float t) => s_PendingDestroy.Add((obj, Time.s_Time + t));

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var ready = s_PendingDestroy.Where(p => p.at <= Time.s_Time + 1e-6).ToList();
                if (ready.Count == 0) break;
                s_PendingDestroy.RemoveAll(p => p.at <= Time.s_Time + 1e-6);
                foreach (var (obj, _) in ready) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            switch (obj)
            {
                case GameObject go:
                    var mbs = Behaviours(go, false);
                    foreach (var mb in mbs) Deactivate(mb);
                    foreach (var mb in mbs) if (mb.m_Awoken && !mb.m_Destroyed) Send(mb, "OnDestroy");
                    if (go.m_Destroyed) return;
                    go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                    MarkDestroyed(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                case Component c:
                    if (c is MonoBehaviour b)
                    {
                        Deactivate(b);
                        if (b.m_Awoken) Send(b, "OnDestroy");
                    }
                    c.m_Destroyed = true;
                    c.m_GameObject.m_Components.Remove(c);
                    break;
                default:
                    obj.m_Destroyed = true;
                    return;
            }
            s_Components.RemoveAll(c => c.m_Destroyed);
            s_Behaviours.RemoveAll(c => c.m_Destroyed);
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (var c in go.m_Components) c.m_Destroyed = true;
            foreach (var child in go.m_Transform.m_Children) MarkDestroyed(child.m_GameObject);
        }
    }
}
