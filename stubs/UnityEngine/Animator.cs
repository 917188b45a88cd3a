// Stand-in for UnityEngine's Animator (the engine cannot be had here): parameters are stored only;
// no state machine runs.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private Dictionary<int, bool> _bools = new Dictionary<int, bool>();

        // A fixed hash (FNV-1a), so the same name gives the same id in every run.
        public static int StringToHash(string name)
        {
            unchecked
            {
                var hash = (int) 2166136261;
                foreach (var c in name)
                {
                    hash ^= c;
                    hash *= 16777619;
                }
                return hash;
            }
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { _bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return _bools.TryGetValue(id, out var v) && v; }

        internal override void OnCloned(Component original)
        {
            _bools = new Dictionary<int, bool>(((Animator) original)._bools);
        }
    }
}
