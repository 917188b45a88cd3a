/*
 * Keeps a queue of inactive pooled objects for each Group string and hands those out before
 * instantiating new copies. Awake stores this component in the static Instance, so Pop and Push
 * through Instance work only after that Awake has run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Game.ObjectPool
{
    public class PoolManager : MonoBehaviour
    {
        public static PoolManager Instance { get; set; }
        
        private readonly Dictionary<string, Queue<PoolObject>> _freeObjects = new Dictionary<string, Queue<PoolObject>>();

        private void Awake()
        {
            Instance = this;
        }

        public PoolObject Pop(PoolObject poolObject)
        {
            var key = poolObject.Group;
            
            if (string.IsNullOrEmpty(key)) {
                Debug.LogError("Key null or empty" + poolObject.name);
            }
            
            if (!_freeObjects.ContainsKey(key))
                _freeObjects.Add(key, new Queue<PoolObject>());
            
            // A dequeued object is still inactive until TuneTransform activates it. The passed
            // prefab is cloned only when its group's queue is empty.
            return _freeObjects[key].Any() 
                ? _freeObjects[key].Dequeue() 
                : Instantiate(poolObject);
        }
        
        public void Push(PoolObject poolObject)
        {
            // The group's queue must already exist, which Pop ensures on the group's first use; a
            // group never popped throws KeyNotFoundException.
            _freeObjects[poolObject.Group].Enqueue(poolObject);
        }
    }
}
