/*
 * Local position and Euler rotation that CharacterView applies to one trail instance.
 */
using UnityEngine;

namespace Assets.Scripts.Menu.Store
{
    [System.Serializable]
    public class TrailInfo
    {
        public Vector3 Position;
        public Vector3 Rotation;
    }
}
