/*
 * Moves a comet straight along its local down direction once Launch has aimed it, and enables its
 * trigger collider only while it is within 1.1 screen diagonals of the character's centre.
 * OnEnable resets the state for each reuse, so Launch must follow activation before the comet
 * moves. Collisions blow up the comet or what it hits through ProcedureMapGenerator. A static flag
 * shared by all comets decides which of two meeting comets shows the explosion. Sound plays once
 * per activation, when any part first becomes visible.
 */
using System.Collections;
using Assets.Scripts.Game.ObjectPool;
using Assets.Scripts.Game.Ui;
using UnityEngine;

namespace Assets.Scripts.Game.Obstacles
{
    public class Comet : MonoBehaviour
    {
        [Range(0, 10)]
        [SerializeField] private float _speed;

        [SerializeField] private SpriteRenderer[] _parts; 
        
        private Transform _transform;
        private Vector3 _moveVector;
        /// <summary>
        /// Shared by every Comet instance; it alternates between the two sides of a comet-to-comet
        /// hit.
        /// </summary>
        private static bool _locker;
        private bool _sound;
        private AudioSource _audioSource;
        private CircleCollider2D _circleCollider;
        private Animation _animation;
        private Transform _characterCenter => GameController.Instance.Character.Center;
        private PoolObject _poolObject;
        private bool _isActive;
        private float _powDistance;
        
        private const string FlamingClip = "Flaming";
        private const string MeteorOpacityHideClip = "MeteorOpacityHide";
        

        private void Awake()
        {
            _poolObject = GetComponent<PoolObject>();
            _animation = GetComponentInChildren<Animation>();
            _audioSource = GetComponent<AudioSource>();
            _circleCollider = GetComponent<CircleCollider2D>();
            _transform = transform;
            // Computed once from _speed in Awake, so later changes to _speed do not affect
            // movement.
            _moveVector = Vector2.down * _speed;
            // Kept squared so Update can compare it with sqrMagnitude; for example, a diagonal of
            // 10 gives 11 squared, 121.
            _powDistance = Mathf.Pow(GameUiController.Diagonal * 1.1f, 2);
        }

        private void OnEnable()
        {
            // The collider stays off until Update finds the comet in range, and movement waits for
            // Launch.
            _circleCollider.enabled = false;
            _animation.Play(FlamingClip);
            _sound = false;
            _isActive = false;

            foreach (var part in _parts)
            {
                var partColor = part.color;
                partColor.a = 1;
                part.color = partColor;
            }
        }

        private void Update()
        {
            if (_isActive)
            {
                // Translate works in local space, so the down vector follows the rotation set in
                // Launch.
                _transform.Translate(_moveVector * Time.deltaTime);
                var sqrDistance = (_transform.position - _characterCenter.position).sqrMagnitude;
                if (sqrDistance > _powDistance)
                {
                    if (_circleCollider.isActiveAndEnabled) {_circleCollider.enabled = false;}
                }
                else
                {
                    if (!_circleCollider.isActiveAndEnabled) {_circleCollider.enabled = true;}
                }
            }

            if (_sound == false && IsVisible())
            {
                _sound = true;
                _audioSource.Play();
            }
        }

        public void Launch(Vector3 position)
        {
            // The negated vector points from the character's centre toward the given position.
            // Subtracting 90 from its Atan2 angle turns local up along it, which leaves local down
            // facing the character.
            var targetingVector = -(_characterCenter.position - position).normalized;
            var angle = Mathf.Atan2(targetingVector.y, targetingVector.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0f, 0f, angle-90);
            _isActive = true;
        }

        private void OnTriggerEnter2D(Collider2D collider)
        {
            var otherObject = collider.gameObject;

            // Stars and the finish area never affect a comet.
            if (otherObject.CompareTag("Star") || otherObject.CompareTag("FinishArea")) {return;}
            
            if (otherObject.CompareTag("StaticObstacle"))
            {
                ProcedureMapGenerator.Instance.BlowUp(_transform.position);
                // Only the static obstacle is removed here, and the comet keeps moving.
                ProcedureMapGenerator.Instance.RemoveStaticObject(otherObject.GetComponent<GenerateObject>());

            }
            else if (otherObject.CompareTag("FuelingPoint") || otherObject.CompareTag("Satellite"))
            {
                ProcedureMapGenerator.Instance.BlowUp(_transform.position);
                // The fueling point or satellite stays, and the comet itself is removed.
                ProcedureMapGenerator.Instance.RemoveStaticObject((GenerateObject) _poolObject);
            }
            else if (otherObject.CompareTag("Player"))
            {
                ProcedureMapGenerator.Instance.RemoveStaticObject((GenerateObject) _poolObject);
            }
            else if (otherObject.CompareTag("Meteor"))
            {
                // When two comets touch and both get this callback, the first finds the flag
                // clear, explodes at the other comet and sets it. The second finds it set, clears
                // it and only removes itself, so one explosion shows.
                if (_locker)
                {
                    _locker = false;
                    ProcedureMapGenerator.Instance.RemoveStaticObject((GenerateObject) _poolObject);
                }
                else
                {
                    ProcedureMapGenerator.Instance.BlowUp(otherObject.transform.position);
                    ProcedureMapGenerator.Instance.RemoveStaticObject((GenerateObject) _poolObject);
                    _locker = true;
                }
            }
        }

        public bool IsVisible()
        {
            for (int i = 0; i < _parts.Length; i++)
            {
                if (_parts[i].isVisible) {return true;}
            }

            return false;
        }
        
        public void HideOpacity()
        {
            _isActive = false;
            StartCoroutine(OpacityHideWaiter());
        }
        
        private IEnumerator OpacityHideWaiter()
        {
            _animation.Play(MeteorOpacityHideClip);
            yield return new WaitForEndOfFrame();
            // Waits for the end of the frame and then for the fade clip's length before removing
            // the comet's pooled object.
            yield return new WaitForSeconds(_animation[MeteorOpacityHideClip].length);
            ProcedureMapGenerator.Instance.RemoveStaticObject((GenerateObject) _poolObject);
        }
    }
}
