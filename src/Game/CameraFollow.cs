/*
 * Each LateUpdate in the Game, Menu or FuelOff state, moves the camera onto the character's x and
 * y with a fixed z of -10 and eases its rotation toward the character's. Reset returns it to the
 * origin with no rotation.
 */
using Assets.Scripts.Game.States;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class CameraFollow : MonoBehaviour
    {
        [Range(0, 20)]
        [SerializeField]
        private float _smoothSpeed;
        [SerializeField]
        private Vector3 _offset;
        
        private Transform _transform;
        private Vector3 _smoothPosition;
        private Quaternion _smoothRotation;

        private float _zPosition = -10f;

        [SerializeField]
        private Transform _target => GameController.Instance.Character.Transform;
        private GameStateManager _gameStateManager;

        private void Start()
        {
            _transform = transform;
            _gameStateManager = GameController.Instance.GameStateManager;
        }

        private void LateUpdate()
        {
            var name = _gameStateManager.CurrentState.GetName();
            if (name != State.Game &&
                name != State.Menu &&
                name != State.FuelOff)
            {
                return;
            }

            // Each frame covers a share of the remaining angle equal to speed times frame time, so
            // the turn slows as it closes; at 60 fps and speed 6, the share is 0.1.
            _smoothRotation = Quaternion.Slerp(_transform.rotation, _target.rotation, _smoothSpeed * Time.deltaTime);

            // The position is copied without smoothing; only the rotation is eased.
            _smoothPosition = _target.position;
            _smoothPosition.z = _zPosition;
            _transform.position = _smoothPosition;
            _transform.rotation = _smoothRotation;
        }

        public void Reset()
        {
            _smoothPosition = Vector3.zero;
            _smoothPosition.z = _zPosition;
            _transform.position = _smoothPosition;
            _transform.rotation = Quaternion.identity;
        }
    }
}
