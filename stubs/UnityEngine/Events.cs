// Stand-in for UnityEngine.Events (the engine cannot be had here): UnityEvent keeps a list of listeners
// (persistent listeners are added by the host with AddListener) and calls them in order on Invoke.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction call) { _listeners.Remove(call); }
        public void RemoveAllListeners() { _listeners.Clear(); }

        public void Invoke()
        {
            foreach (var call in _listeners.ToArray()) call();
        }

        internal void CopyListenersFrom(UnityEvent other)
        {
            _listeners = new List<UnityAction>(other._listeners);
        }
    }

    public abstract class UnityEvent<T0>
    {
        private List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { _listeners.Remove(call); }
        public void RemoveAllListeners() { _listeners.Clear(); }

        public void Invoke(T0 arg0)
        {
            foreach (var call in _listeners.ToArray()) call(arg0);
        }

        internal void CopyListenersFrom(UnityEvent<T0> other)
        {
            _listeners = new List<UnityAction<T0>>(other._listeners);
        }
    }
}
