// Stand-in for UnityEngine.ScriptableObject (the engine cannot be had here): data objects made with
// CreateInstance (Awake and OnEnable are called as in Unity).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            foreach (var message in new[] { "Awake", "OnEnable" })
            {
                var m = EngineHost.FindMessage(type, message);
                if (m != null) EngineHost.Call(so, m, null);
            }
            return so;
        }
    }
}
