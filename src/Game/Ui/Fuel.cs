/*
 * Keeps a fuel countdown in seconds and shows it as a percentage and through the FuelUse
 * animation. StartTimer fills the tank to _startTime and starts draining, but Update drains only
 * while the manager's current state is Game, and reaching zero switches to FuelOff. FillTank,
 * which also runs on each OnFillUp event, reverses the animation and refills at _fillUpSpeed until
 * the tank is full, then resumes draining. StopTimer freezes the animation and the draining, and
 * Reset restores a full tank showing 100%.
 */
using Assets.Scripts.Game.Player;
using Assets.Scripts.Game.States;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Ui
{
    public class Fuel : MonoBehaviour
    {
        [SerializeField] private float _startTime;
        [SerializeField] private float _fillUpSpeed;
        [Space, SerializeField] private Text _fuelPercent;
        
        private Animation _animation;
        
        private float _currentTime;
        private bool _isLosingFuel;
        private bool _isFillingUpFuel;
        
        private GameStateManager _gameStateManager;
        private readonly string _fuelUse = "FuelUse";

        private void Awake()
        {
            // The handler is subscribed in Awake and removed in OnDestroy, so a destroyed Fuel
            // stops receiving the static event.
            CharacterCollider.OnFillUp += FillTank;
            _animation = GetComponent<Animation>();
        }

        private void Start()
        {
            // The manager is looked up in Start, and Update relies on it having a current state.
            _gameStateManager = GameController.Instance.GameStateManager;
        }

        private void Update()
        {
            if (_isLosingFuel && _gameStateManager.CurrentState.GetName() == State.Game)
            {
                _currentTime -= Time.deltaTime;
                if (_currentTime <= 0)
                {
                    _currentTime = 0;
                    _isLosingFuel = false;
                    // Switching to FuelOff runs GameState.Exit, which calls StopTimer.
                    _gameStateManager.SwitchState(State.FuelOff);
                }

                var time = TimeToPercents();
                _fuelPercent.text = time + "%";
                
            }
            else if (_isFillingUpFuel)
            {
                // The refill runs _fillUpSpeed times faster than draining. For example, with
                // _startTime 10 and _fillUpSpeed 5, an empty tank refills in 2 seconds.
                _currentTime += Time.deltaTime * _fillUpSpeed;
                if (_currentTime >= _startTime)
                {
                    _currentTime = _startTime;
                    _isFillingUpFuel = false;
                    _isLosingFuel = true;
                    if (_gameStateManager.CurrentState.GetName() == State.Game)
                    {
                        // The animation resumes forward only in Game. Otherwise it keeps its
                        // reversed speed.
                        _animation[_fuelUse].speed = 1.0f;
                    }
                }
                var time = TimeToPercents();
                _fuelPercent.text = time + "%";
            }
            
        }

        public void StartTimer()
        {
            _currentTime = _startTime;
            _isLosingFuel = true;
            _animation.Stop();
            _animation[_fuelUse].speed = 1;
            _animation.Play(_fuelUse);
        }

        public void StopTimer()
        {
            _animation[_fuelUse].speed = 0;
            _isLosingFuel = false;
        }

        public void Reset()
        {
            _animation[_fuelUse].normalizedTime = 0;
            _animation[_fuelUse].speed = 0;
            _animation.Play(_fuelUse);
            _currentTime = _startTime;
            _fuelPercent.text = 100 + "%";
        }

        public void FillTank()
        {
            // A negative speed plays FuelUse backward. If the clip has already stopped, it is
            // restarted from its end so the reverse run has room to play.
            _animation[_fuelUse].speed = -_fillUpSpeed;
            if (!_animation.isPlaying)
            {
                _animation[_fuelUse].time = _animation[_fuelUse].length;
                _animation.Play(_fuelUse);
            }
            _isLosingFuel = false;
            _isFillingUpFuel = true;
        }
        
        private float TimeToPercents()
        {
            // The value is floored to a whole percent. For example, 7.45 of 10 seconds gives 74.
            var percents = Mathf.Floor(_currentTime * 100f / _startTime);
            return percents;
        }

        private void OnDestroy()
        {
            CharacterCollider.OnFillUp -= FillTank;
        }
    }
}
