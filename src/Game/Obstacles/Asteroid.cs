/*
 * Asteroid form of a generated object that shows a random sprite from _textures each time it is
 * enabled, including every reuse from the pool.
 */
using Random = UnityEngine.Random;
using UnityEngine;
using Assets.Scripts.Game;

namespace Assets.Scripts.Game.Obstacles
{
    public class Asteroid : GenerateObject
    {
        [SerializeField] private Sprite[] _textures;

        private SpriteRenderer _spriteRenderer;

        protected override void Awake()
        {
            base.Awake();
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        private void OnEnable()
        {
            // The int form of Random.Range excludes its upper bound, so the index runs from 0 to
            // Length - 1.
            var randomIndex = Random.Range(0, _textures.Length);
            _spriteRenderer.sprite = _textures[randomIndex];
        }
    }
}
