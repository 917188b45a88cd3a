/*
 * Fires pooled rockets at the character in repeated cycles while its sprite is visible and the
 * game is not over. Each cycle is one coroutine: wait _preGenerateTime, play the shot sound,
 * create a rocket aimed at the target through ProcedureMapGenerator, then wait _postGenerateTime
 * before allowing the next cycle. _isGenerating keeps one cycle running at a time, and on GameOver
 * the running cycle is stopped and the flag cleared.
 */
using System.Collections;
using Assets.Scripts.Game.States;
using UnityEngine;

namespace Assets.Scripts.Game.Obstacles
{
    public class RocketShooter : MonoBehaviour
    {
        [SerializeField] private GenerateObject _rocket;
        
        [Range(0, 5)]
        [SerializeField] private float _preGenerateTime;
        [Range(0, 5)]
        [SerializeField] private float _postGenerateTime;
        
        private AudioSource _audioSource;
        private SpriteRenderer _spriteRenderer;
        private IEnumerator _shootEnumerator;
        private bool _isGenerating;
        private Transform _target;
        private GameStateManager _gameStateManager;

        private void Start()
        {
            _target = GameController.Instance.Character.transform;
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _audioSource = GetComponent<AudioSource>();
            _gameStateManager = GameController.Instance.GameStateManager;
        }

        private void OnEnable()
        {
            // Clears the flag on reuse, because a coroutine stopped by deactivation never reaches
            // its last line.
            _isGenerating = false;
        }

        private void Update()
        {
            if (_spriteRenderer.isVisible && !_isGenerating && _gameStateManager.CurrentState.GetName() != State.GameOver)
            {
                _isGenerating = true;
                _shootEnumerator = Generate();
                StartCoroutine(_shootEnumerator);
            }

            if (_isGenerating && _gameStateManager.CurrentState.GetName() == State.GameOver)
            {
                // The first condition keeps a new cycle from starting during GameOver.
                StopCoroutine(_shootEnumerator);
                _isGenerating = false;
            }
        }

        private IEnumerator Generate()
        {
            yield return new WaitForSeconds(_preGenerateTime);
            _audioSource.PlayOneShot(_audioSource.clip);
            Shoot();
            yield return new WaitForSeconds(_postGenerateTime);
            _isGenerating = false;
        }

        private void Shoot()
        {
            var targetingVector = _target.position - transform.position;
            // Atan2 gives the target direction's angle from the x axis, and subtracting 90 points
            // the rocket's local up at the target. For example, a target straight above gives 0.
            var angle = Mathf.Atan2(targetingVector.y, targetingVector.x) * Mathf.Rad2Deg - 90.0f;
            var targetRotation = Quaternion.AngleAxis(angle, Vector3.forward);
            
            ProcedureMapGenerator.Instance.CreateDynamicObject(_rocket, transform.position, targetRotation);
        }
    }
}
