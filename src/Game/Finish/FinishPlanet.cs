/*
 * Runs a finish planet. After the first Start, each enable picks the next theme in a shared
 * rotation, applies its satellite and land sprites, lays out the lands and shows or hides the
 * clouds. Every frame, it scrolls two land pieces left, moving whichever passes the planet's left
 * edge behind the other. While the planet is visible, it also turns the clouds to the character's
 * rotation. FillUp sets the animator's Complete flag and marks the planet used, and OnEnable
 * clears both for reuse.
 */
using UnityEngine;
using Assets.Scripts.Game.Obstacles;
namespace Assets.Scripts.Game.Finish
{
    public class FinishPlanet : MonoBehaviour
    {
        [Range(0, 10)]
        [SerializeField]
        private float _landSpeed;
        [SerializeField]
        private SpriteRenderer _satelite;
        public SpriteMask Planet;
        [SerializeField]
        private Land[] _lands;
        [SerializeField]
        private Transform[] _clouds;
        [Space]
        [Header("Themes:")]
        [SerializeField]
        private System.Collections.Generic.List<FinishTheme> _finishThemes;

        private SpriteRenderer _renderer;
        private Vector3 _moveVector;
        private Animator _animator;
        private FinishTheme _currentTheme;
        private float _localPlanetHalf;
        private bool _isStarted;

        public Transform Transform { get; set; }
        private Transform Character => GameController.Instance.Character.Center;

        public bool IsUsed { get; set; }

        public float Distance { get; set; }

        /// <summary>
        /// Static, so the theme rotation is shared by every planet instance and keeps advancing
        /// across enables.
        /// </summary>
        public static int Index;        

        private readonly int _completeBool = Animator.StringToHash("Complete");

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, 1.63125f);
        }

        private void Awake()
        {
            Transform = transform;
            _moveVector = Vector3.zero;
            _animator = GetComponent<Animator>();
            _renderer = Transform.GetComponent<SpriteRenderer>();
            // Half of the planet sprite's local width; MoveLands uses its negative as the left
            // boundary in local space.
            _localPlanetHalf = Planet.sprite.bounds.size.x / 2;

            var planetHalfRadius = _localPlanetHalf * Transform.localScale.x / 2;
            Distance = 4;
        }

        private void OnEnable()
        {
            IsUsed = false;
            _animator.SetBool(_completeBool, false);
            _satelite.gameObject.SetActive(true);
            // On the first enable, OnEnable runs before Start, so this guard leaves the first
            // theme to Start and avoids applying two themes.
            if (_isStarted)
            {
                SetTheme();
            }
        }

        private void Start()
        {
            SetTheme();
            _isStarted = true;
        }

        private void Update()
        {
            MoveLands();
            RotateClouds();
        }

        private void SetTheme()
        {
            _currentTheme = _finishThemes[Index];
            // Wraps to 0 after the last theme; with three themes, Index goes 0, 1, 2, 0.
            Index = Index + 1 == _finishThemes.Count ? 0 : Index + 1;

            _satelite.sprite = _currentTheme.Satelite;
            for(var i = 0; i < _lands.Length; i++)
            {
                _lands[i].UpdateLand(_currentTheme.Land);
            }
            LandsPositioning();
            ShowClouds(_currentTheme.HasClouds);
        }

        private void LandsPositioning()
        {
            _lands[0].Transform.localPosition = VectorUtility.Zero;
            var pos = _lands[0].Transform.localPosition;
            // Places land 1 edge to edge to the right of land 0; with halves of 2 and 3, it sits
            // at x = 5.
            pos.x = _lands[0].Transform.localPosition.x + _lands[0].Half + _lands[1].Half;
            _lands[1].Transform.localPosition = pos;
        }

        private void ShowClouds(bool value)
        {
            for(var i = 0; i < _clouds.Length; i++)
            {
                _clouds[i].gameObject.SetActive(value);
            }
        }

        private void MoveLands()
        {
            if (_lands.Length == 0)
            {
                return;
            }

            for(var i = 0; i < _lands.Length; i++)
            {
                var item = _lands[i];
                _moveVector.x = _landSpeed * Time.deltaTime;
                item.Transform.localPosition -= _moveVector;

                // Wraps a land once its right edge, x plus its half, is more than 0.01 past the
                // planet's left edge.
                if(item.Transform.localPosition.x < -item.Half - _localPlanetHalf - 0.01f)
                {
                    // The wrapped land is placed just right of the other land so the two stay edge
                    // to edge. The return ends the loop, so at most one land wraps per frame.
                    var ind = i == 0 ? 1 : 0;
                    var pos = item.Transform.localPosition;
                    var half = item.Half + _lands[ind].Half;
                    pos.x = _lands[ind].Transform.localPosition.x + half;
                    item.Transform.localPosition = pos;
                    return;
                }
            }
        }

        private void RotateClouds()
        {
            // Skips the work when the planet is off screen, has no clouds, or its theme hides
            // them.
            if (!_renderer.isVisible || _clouds.Length == 0 || !_currentTheme.HasClouds)
            {
                return;
            }

            for(var i = 0; i < _clouds.Length; i++)
            {
                _clouds[i].rotation = Character.rotation;
            }
        }

        public void FillUp()
        {
            _animator.SetBool(_completeBool, true);
            IsUsed = true;
        }
    }
}
