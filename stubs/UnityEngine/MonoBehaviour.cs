// Stand-in for UnityEngine.MonoBehaviour (the engine cannot be had here): the base of the game's
// scripts; its messages (Awake, Start, Update, ...) are found by reflection and called by EngineHost.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_EnabledState; // m_EnabledState: OnEnable called, OnDisable not yet

        /// <summary>Runs the routine at once up to its first yield; refused (null) on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("Coroutine is null"); return null; }
            if (m_Destroyed || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public void StopCoroutine(IEnumerator routine) => Coroutine.Stop(this, c => c.m_Root == routine);
        public void StopCoroutine(Coroutine routine) => Coroutine.Stop(this, c => c == routine);
        public void StopAllCoroutines() => Coroutine.Stop(this, c => true);

        public static void print(object message) => Debug.Log(message);
    }
}
