/*
 * Base for objects recycled through PoolManager. Awake caches the transform and game object,
 * TuneTransform places and activates an object taken from the pool, and Push returns it to its
 * group queue and deactivates it.
 */
using UnityEngine;

namespace Assets.Scripts.Game.ObjectPool
{
    public abstract class PoolObject : MonoBehaviour
    {
        public string Group;
        
        protected Transform Transform;
        protected GameObject GameObject;

        protected virtual void Awake()
        {
            Transform = transform;
            GameObject = gameObject;
        }

        /// <summary>
        /// The parent changes only when one is given; with null the current parent stays. Position
        /// and rotation are set in world space.
        /// </summary>
        public virtual void TuneTransform(Vector3 position, Quaternion rotation, Transform parent = null)
        {
            if (parent != null)
            {
                Transform.SetParent(parent);
            }
            Transform.position = position;
            Transform.rotation = rotation;
            GameObject.SetActive(true);
        }

        public virtual void Push()
        {
            PoolManager.Instance.Push(this);
            GameObject.SetActive(false);
        }
    }
}
