/*
 * Wraps a sprite renderer whose sprite can be swapped, and records in Half the sprite's half-width
 * in world units. For example, a 4-unit-wide sprite at x scale 1.5 gives 3.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Game.Obstacles
{
    public class Land : MonoBehaviour
    {
        public Transform Transform { get; set; }
        public SpriteRenderer SpriteRenderer { get; set; }
        public float Half { get; set; }

        private void Awake()
        {
            Transform = transform;
            SpriteRenderer = GetComponent<SpriteRenderer>();
        }

        public void UpdateLand(Sprite sprite)
        {
            SpriteRenderer.sprite = sprite;
            Half = sprite.bounds.size.x / 2 * Transform.localScale.x;
        }
    }
}
