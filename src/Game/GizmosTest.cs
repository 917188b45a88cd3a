/*
 * Always draws a magenta editor gizmo at the position plus Offset, not only when the object is
 * selected: a wire sphere of radius Size if Circle is set, otherwise a wire cube with edge Size.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Game
{
    public class GizmosTest : MonoBehaviour
    {
        [Range(0, 20)]public float Size;
        public bool Circle;
        public Vector3 Offset;
        
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.magenta;

            if (Circle)
            {
                Gizmos.DrawWireSphere(transform.position+Offset, Size);
            }
            else
            {
                Gizmos.DrawWireCube(transform.position+Offset, Vector3.one * Size);
            }
        }
    }
}
