/*
 * Holds references to the player ship's parts and effects for other code to read. Awake caches
 * only the transform and collider; the trail renderer and starter values are set elsewhere.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Player
{
    public class Character : MonoBehaviour
    {
        public Transform Transform { get; set; }
        public Collider2D Collider2D { get; set; }
        public TrailRenderer TrailRenderer { get; set; }

        public float StarterWidth { get; set; }
        public float StarterTime { get; set; }
        public float ParticleStartSize { get; set; }
        public float ParticleStartLifetime { get; set; }


        [Space, Header("Insides:")]
        public Transform Center;
        public ParticleSystem DestroyEffect;
        public ParticleSystem Trail;
        public CharacterPart[] Parts;
        public Transform TrailContainer;


        private void Awake()
        {
            Transform = transform;
            Collider2D = Transform.GetComponent<Collider2D>();
        }
    }
}
