/*
 * Controls an astronaut that starts hidden, appears at a given point with a small push when BlowUp
 * is called, and disappears when the player picks it up unless the game is over. Reset stops it,
 * moves it back to its parent's origin and hides it. HideHelp sets the help-hiding animator flag.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Player
{
    public class Astronaut : MonoBehaviour
    {
        private Rigidbody2D _rigidbody2D;
        private GameObject _gameObject;
        private Transform _transform;
        private Animator _animator;
        private readonly int _hideHelpHash = Animator.StringToHash("HelpHide");

        private void Awake()
        {
            _transform = transform;
            _gameObject = gameObject;
            _rigidbody2D = GetComponent<Rigidbody2D>();
            _animator = GetComponentInChildren<Animator>();

            _gameObject.SetActive(false);
        }

        public void BlowUp(Vector2 showPosition, float parentRotation)
        {
            _transform.position = showPosition;
            _gameObject.SetActive(true);
            
            var direction = showPosition;
            // The push runs along the direction from the world origin to the show position, at one
            // fortieth of a unit impulse.
            _rigidbody2D.AddForce(direction.normalized / 40, ForceMode2D.Impulse);
            // Rotation matches the main camera's z angle.
            _transform.localRotation = Quaternion.Euler(0, 0, Camera.main.transform.eulerAngles.z);
        }

        public void Reset()
        {
            _rigidbody2D.velocity = VectorUtility.Zero;
            _transform.localPosition = VectorUtility.Zero;
            _gameObject.SetActive(false);
        }

        public void PickUp()
        {
            // During GameOver a pickup leaves the astronaut visible.
            if (GameController.Instance.GameStateManager.CurrentState.GetName() != States.State.GameOver)
            {
                _gameObject.SetActive(false);
            }
        }

        private void OnTriggerEnter2D(Collider2D col)
        {
            if (col.gameObject.CompareTag("Player"))
            {
                PickUp();
            }
        }

        public void HideHelp()
        {
            _animator.SetBool(_hideHelpHash, true);
        }
    }
}
