/*
 * Preview of a ship with its trails, drawn outside the UI canvas. UpdateView replaces the ship
 * sprite and builds one trail instance per TrailInfo of the ship, scaling trail and particle sizes
 * by _outCanvasScale. Update keeps moving the preview upward at the in-game character speed so the
 * trails stream behind it. Particle systems and other trail objects are tracked in two lists, so
 * they can be played, stopped and destroyed on the next rebuild.
 */
using Assets.Scripts.Game;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Menu.Store
{  
    public class CharacterView : MonoBehaviour
    {
        [SerializeField]
        private float _outCanvasScale;

        [SerializeField]
        private SpriteRenderer _characterImage;

        [SerializeField]
        private GameObject _presentBackground;

        [SerializeField]
        private Transform _movingObject;

        private StoreCharacter _previewShip;

        private StoreTrail _previewTrail;

        private readonly List<ParticleSystem> _particleSystems = new List<ParticleSystem>();

        private readonly List<GameObject> _others = new List<GameObject>();

        [HideInInspector]
        public Transform Transform;

        [HideInInspector]
        public Transform Parent;
        
        [HideInInspector]
        public bool IsBuyCase;

        /// <summary>
        /// Re-enabling restarts the particles; unless IsBuyCase is set, the moving object also
        /// returns to the origin.
        /// </summary>
        private void OnEnable()
        {
            _movingObject.gameObject.SetActive(true);
            PlayParticles();

            if (!IsBuyCase)
            {
                _movingObject.position = Vector2.zero;
            }
        }

        private void OnDisable()
        {
            _movingObject.gameObject.SetActive(false);
        }

        private void Update()
        {
            // Speed comes from the game's live character, so the preview moves at the same rate as
            // gameplay.
            _movingObject.Translate(Vector3.up * Time.deltaTime * GameController.Instance.Character.Speed);
        }

        public void Initialize()
        {
            Transform = transform;
            Parent = Transform.parent;
        }

        public void SetPreviewShip(StoreCharacter storeCharacter)
        {
            _previewShip = storeCharacter;
        }

        public void SetPreviewTrail(StoreTrail storeTrail)
        {
            _previewTrail = storeTrail;
        }

        public void UpdateView(StoreCharacter storeCharacter, StoreTrail storeTrail)
        {
            _previewTrail = storeTrail;
            _previewShip = storeCharacter;
            UpdateView();
        }

        /// <summary>
        /// Both preview items must be set first, through the setters or the two-argument overload;
        /// old trails are removed before new ones are created, so instances do not pile up.
        /// </summary>
        public void UpdateView()
        {
            ClearTrails();
            _characterImage.sprite = _previewShip.Icon.sprite;
            
            foreach (var info in _previewShip.TrailInfos)
            {
                CreateTrail(_previewTrail.Prefab, info);
            }

            // With IsBuyCase set, PlayParticles is not called here and is left to the caller.
            if (!IsBuyCase)
            {
                PlayParticles();
            }
        }

        public void ShowPresentBg(bool value)
        {
            _presentBackground.SetActive(value);
        }

        public void PlayParticles()
        {
            for (int i = 0; i < _particleSystems.Count; i++)
            {
                _particleSystems[i].Play();
            }
        }

        public void StopParticles()
        {
            for (int i = 0; i < _particleSystems.Count; i++)
            {
                _particleSystems[i].Stop();
            }
        }

        private void CreateTrail(GameObject storeTrail, TrailInfo info)
        {
            // The prefab root is expected to carry a TrailRenderer; it is parented under the ship
            // image, so TrailInfo.Position and Rotation are relative to the ship.
            var trail = Instantiate(storeTrail, _characterImage.transform);
            trail.gameObject.layer = LayerMask.NameToLayer("CharacterView");
            trail.transform.localPosition = info.Position;
            trail.transform.localRotation = Quaternion.Euler(info.Rotation);

            var trailRenderer = trail.GetComponent<TrailRenderer>();
            // Width and lifetime follow _outCanvasScale, e.g. 0.5 halves both, to match the
            // preview's scale.
            trailRenderer.widthMultiplier *= _outCanvasScale;
            trailRenderer.time *= _outCanvasScale;

            var ps = trail.GetComponent<ParticleSystem>();

            if (ps == null)
            {
                // Trails without a particle system are kept only so ClearTrails can destroy them.
                _others.Add(trail);
                return;
            }

            var config = ps.main;
            config.startLifetimeMultiplier *= _outCanvasScale;
            config.startSizeMultiplier *= _outCanvasScale;
            // Particles render only where a sprite mask covers them.
            ps.GetComponent<ParticleSystemRenderer>().maskInteraction = SpriteMaskInteraction.VisibleInsideMask;

            _particleSystems.Add(ps);
        }

        private void ClearTrails()
        {
            for (int i = 0; i < _particleSystems.Count; i++)
            {
                Destroy(_particleSystems[i].gameObject);
            }

            _particleSystems.Clear();

            for (int i = 0; i < _others.Count; i++)
            {
                Destroy(_others[i]);
            }

            _others.Clear();
        }
    }
}
