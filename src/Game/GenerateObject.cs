/*
 * Base for pooled map objects that a generator places, carrying tuning values for counts, size,
 * spawn chance and rotation, plus an optional extra radius around the object. Position is read
 * through the Transform cached by PoolObject.Awake, so X and Y work only after Awake has run.
 * IntersectCircle tests whether a circle, given by a centre, size and extra radius, overlaps this
 * object's circle. When the object is selected, gizmos draw the base size in green and the size
 * plus extra radius in yellow.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using Assets.Scripts.Game.ObjectPool;

namespace Assets.Scripts.Game
{
    public class GenerateObject : PoolObject
    {
        [Header("Count settings:")]
        [Range(0, 100)] public int StartCount;
        [Range(0, 100)] public int StepCount;
 
        [Header("Size:")]
        public float Size;
        
        [Header("Others:")] 
        public bool NeedRotate;

        [Range(0, 10)] public int StepAwaible;
        
        /// <summary>
        /// Reads the Transform cached in PoolObject.Awake instead of calling transform each time.
        /// </summary>
        public float X => Transform.position.x;

        public float Y => Transform.position.y;

        [Space, Header("Gizmos:")] 
        [SerializeField] private bool _showGizmos;
        [SerializeField] private bool _rectGizmos;

        [Range(0, 100)]public int Chance = 100;

        public bool HasAdditionalRadius;
        
        public float AdditionalRadius = 0;

        private void OnDrawGizmosSelected()
        {
            if (!_showGizmos) {return;}

            // In cube mode Size is the edge length, while in sphere mode it is the radius, so for
            // equal Size the sphere reaches twice as far.
            if (_rectGizmos)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawWireCube(transform.position, Vector3.one * Size);
                Gizmos.color = Color.yellow;
                Gizmos.DrawWireCube(transform.position, Vector3.one * (Size+AdditionalRadius));
            }
            else {
                Gizmos.color = Color.green;
                Gizmos.DrawWireSphere(transform.position, Size);
                Gizmos.color = Color.yellow;
                Gizmos.DrawWireSphere(transform.position, Size+AdditionalRadius);
            }
        }

        public bool IntersectCircle(float x, float y, float size, float additionalRadius)
        {
            // Euclidean distance between the two centres; for example, centres (0,0) and (3,4)
            // give 5.
            float distanceGenerateObjectToCharacterCenter = Mathf.Sqrt(Mathf.Pow(X - x, 2) + Mathf.Pow((Y - y), 2)); ;
            // Each circle's effective radius is its size plus its additional radius. These first
            // two branches return true when one circle lies fully inside the other.
            if ((size+additionalRadius >= Size+AdditionalRadius) && (distanceGenerateObjectToCharacterCenter <= (size+additionalRadius) - (Size+AdditionalRadius)))
            {
                return true;
            }
            else if ((Size+AdditionalRadius >= size+additionalRadius) && (distanceGenerateObjectToCharacterCenter <= (Size+AdditionalRadius) - (size+additionalRadius)))
            {
                return true;
            }
            else
            {
                // False comes only from here, when the centres are farther apart than the sum of
                // the effective radii. For radii 2 and 1, a distance of 3.5 returns false and a
                // distance of 3 returns true.
                if (distanceGenerateObjectToCharacterCenter > (Size+AdditionalRadius) + (size+additionalRadius))
                {
                    return false;
                }
            }
            return true;
        }

    }
}
