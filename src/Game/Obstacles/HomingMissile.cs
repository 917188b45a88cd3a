/*
 * Steers a pooled missile toward the character, raising its forward and turning speeds linearly
 * from their initial to final values over _time seconds. It arms only when its trigger first
 * leaves some collider; until then hits are ignored and the range check is skipped. Once armed, it
 * is removed through ProcedureMapGenerator when it gets farther than 1.1 screen diagonals from the
 * target or hits anything but a star or finish area. It is also removed while the state is
 * GameOver or FuelOff. OnEnable resets speeds and flags for each reuse.
 */
using Assets.Scripts.Game.ObjectPool;
using Assets.Scripts.Game.Player;
using Assets.Scripts.Game.States;
using Assets.Scripts.Game.Ui;
using UnityEngine;

namespace Assets.Scripts.Game.Obstacles
{
    public class HomingMissile : MonoBehaviour
    {
        [Header("Movement speed:")]
        [Range(0, 10)]
        [SerializeField] private float _initialSpeed;
        [Range(0, 20)]
        [SerializeField] private float _finalSpeed;

        [Space(), Header("Rotation speed:")]
        [SerializeField] private float _initialRotationSpeed;
        [SerializeField] private float _finalRotationSpeed;

        [Space()]
        [Range(0, 8)]
        [SerializeField] private float _time;
        
        private Transform _target;
        private Transform _transform;
        private Rigidbody2D _rb;
        private PoolObject _poolObject;
        private bool _isFly;
        private bool _isActive;
        private float _radiusSquare;
        private float _movementSpeed;
        private float _rotationSpeed;
        private float _movementIncrement;
        private float _rotationIncrement;
        private GameStateManager _gameStateManager;
        
        private void Awake()
        {
            _transform = transform;
            _rb = GetComponent<Rigidbody2D>();
            _poolObject = GetComponent<PoolObject>();
            // Kept squared so Update can compare it with sqrMagnitude.
            _radiusSquare = Mathf.Pow(GameUiController.Diagonal * 1.1f, 2);
            // The rates are per-second gains; for example, initial 2, final 8 and _time 3 give 2
            // per second. _time must be above zero for a finite rate.
            _movementIncrement = (_finalSpeed - _initialSpeed) / _time;
            _rotationIncrement = (_finalRotationSpeed - _initialRotationSpeed) / _time;
        }

        private void Start()
        {
            // Looked up in Start, so GameController.Instance and its character must exist by then.
            _target = GameController.Instance.Character.Transform;
            _gameStateManager = GameController.Instance.GameStateManager;
        }

        private void OnEnable()
        {
            _isFly = false;
            _isActive = true;

            _movementSpeed = _initialSpeed;
            _rotationSpeed = _initialRotationSpeed;
        }

        private void Update()
        {
            if (!_isActive || _target == null) {return;}
            
            var sqrDistance = (_transform.position - _target.position).sqrMagnitude;
            
            // The missile leaves play here only after it has armed.
            if (sqrDistance > _radiusSquare && _isFly) {
                _isActive = false;
                ProcedureMapGenerator.Instance.RemoveActionableObstacle(_poolObject);
                return;
            }
            
            var state = _gameStateManager.CurrentState.GetName();
            if (state == State.GameOver || state == State.FuelOff) {ProcedureMapGenerator.Instance.RemoveActionableObstacle(_poolObject);}

            var direction = (Vector2) _target.position - _rb.position;
            direction.Normalize();
                
            // The z value of the cross product gives the turn direction and amount toward the
            // target. The angular velocity is per second, so it needs no deltaTime factor.
            var rotateAmount = Vector3.Cross(direction, _transform.up).z;
            // A target to the right of the nose gives a positive cross z. Negating it gives a
            // negative, clockwise angular velocity that turns the nose toward the target. As the
            // nose lines up, z shrinks and the turn slows.
            _rb.angularVelocity = -rotateAmount * _rotationSpeed;
                
            // Forward motion is applied to the position directly, while turning goes through the
            // rigidbody's angular velocity.
            _transform.position += _transform.up * _movementSpeed * Time.deltaTime;

            // Both speeds keep rising until movement speed reaches the final speed. The last step
            // can pass it by up to one frame's increment.
            if (_movementSpeed < _finalSpeed)
            {
                _movementSpeed += Time.deltaTime * _movementIncrement;
                _rotationSpeed += Time.deltaTime * _rotationIncrement;
            }
        }

        private void OnTriggerEnter2D(Collider2D collider)
        {
            // Hits before arming are ignored.
            if (!_isFly) {return;}
            
            var target = collider.gameObject;
            
            if (target.CompareTag("Star") || target.CompareTag("FinishArea")) {return;}
            _isActive = false;
            ProcedureMapGenerator.Instance.BulletBlowUp(_transform.position);
            ProcedureMapGenerator.Instance.RemoveActionableObstacle(_poolObject);
        }

        private void OnTriggerExit2D(Collider2D col)
        {
            // Any trigger exit arms the missile.
            _isFly = true;
        }
    }
}
