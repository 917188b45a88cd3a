/*
 * Builds the player's character from a character prefab and a trail prefab under the
 * CharacterController's transform, replacing any existing character. It links the new character
 * and its CharacterCollider to the controller. It then caches on the character the trail renderer
 * and the optional particle trail, along with their starting time, width, size and lifetime
 * values.
 */
using Assets.Scripts.Game.Player;
using UnityEngine;
using CharacterController = Assets.Scripts.Game.Player.CharacterController;

namespace Assets.Scripts.Menu
{
    public class CharacterCreator : MonoBehaviour
    {
        [SerializeField] private CharacterController _characterController;
        [SerializeField] private ParticleSystem _destroyEffect;

        public void CreatePlayer(GameObject characterPrefab, GameObject trailPrefab)
        {
            if (_characterController.Character != null)
            {
                // Destroy is deferred until the end of the frame, so the old character briefly
                // coexists with the new one.
                Destroy(_characterController.Character.gameObject);
            }

            // Passing false keeps the prefab's local transform relative to the controller rather
            // than its world position.
            var character = Instantiate(characterPrefab, _characterController.Transform, false)
                .GetComponent<Character>();
            _characterController.Character = character;

            character.GetComponent<CharacterCollider>().Controller = _characterController;

            // character creation
            character.Transform = character.transform;
            character.Transform.localScale = VectorUtility.One;
            
            var trail = Instantiate(trailPrefab, character.TrailContainer, false).transform;

            character.DestroyEffect = _destroyEffect;
            character.TrailRenderer = trail.GetComponent<TrailRenderer>();
            character.TrailRenderer.sortingLayerName = "Player";
            character.StarterTime = character.TrailRenderer.time;
            character.StarterWidth = character.TrailRenderer.widthMultiplier;
            character.Trail = trail.GetComponent<ParticleSystem>();

            // A trail prefab without a ParticleSystem is allowed, in which case the particle start
            // values are left unset.
            if (character.Trail != null)
            {
                character.Trail.Play();
                character.ParticleStartSize = character.Trail.main.startSizeMultiplier;
                character.ParticleStartLifetime = character.Trail.main.startLifetimeMultiplier;
            }
        }
    }
}
