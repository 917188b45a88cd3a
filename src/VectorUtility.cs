/*
 * Fixed vectors kept as static readonly fields, which CharacterController reuses to reset
 * position, set scale and move along local up.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public static class VectorUtility
    {
        public static readonly Vector3 Zero = new Vector3(0, 0, 0);
        public static readonly Vector3 One = new Vector3(1, 1, 1);
        public static readonly Vector3 Up = new Vector3(0, 1, 0);
        public static readonly Vector3 Down = new Vector3(0, -1, 0);
        public static readonly Vector3 Left = new Vector3(-1, 0, 0);
        public static readonly Vector3 Right = new Vector3(1, 0, 0);
    }
}
