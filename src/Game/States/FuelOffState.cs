/*
 * Runs the out-of-fuel phase. Each Tick ramps the character's speed and rotation modifiers down
 * until the ship stops, then either blacks the screen out or offers a revival through the help
 * box. A successful Resserect or a call to Continue switches Tick to ramping the modifiers back
 * up, and reaching zero hands control back to the Game state. Exit records whether the revival was
 * spent, and when heading to the menu it closes out the session statistics.
 */
using System.Collections;
using Assets.Scripts.DataStore;
using Assets.Scripts.Game.Player;
using Assets.Scripts.Game.Ui;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Assertions;
using CharacterController = Assets.Scripts.Game.Player.CharacterController;

namespace Assets.Scripts.Game.States
{
    public class FuelOffState : AState
    {
        [SerializeField] private CharacterController _characterController;
        [SerializeField] private HelpBox _helpBox;
        [SerializeField] private Fuel _fuel;
        [SerializeField] private GameObject _destinationFinder;
        [SerializeField] private Animation _controlAreaAnimation;
        private const string HideControlAreaClip = "HideControlArea";
        private float _speedChanger;
        private float _rotationChanger;
        private bool _isActive;
        private SpeedOperation _operation;
        private bool _continue;

        private delegate void SpeedOperation();

        /// <summary>
        /// Steps are one fiftieth of the base values, so a modifier starting at 0 reaches -Speed
        /// after 50 ticks. With Speed 10, each tick removes 0.2.
        /// </summary>
        private void Awake()
        {
            _rotationChanger = _characterController.RotationSpeed / 50;
            _speedChanger = _characterController.Speed / 50;
        }

        public override void Enter(AState from)
        {
            _operation = SpeedDecrease;
            _isActive = true;
            _continue = false;
        }

        public override void Exit(AState to)
        {
            _helpBox.Hide();
            // Returning to play without Continue means a revival was used, and WasResserected then
            // blocks the next offer.
            if (to is GameState && !_continue) GameDataManager.Instance.GameProcessData.WasResserected = true;
            if (to is MenuState)
            {
                // Playing the hide clip backwards from its end brings the control area back into
                // view.
                _controlAreaAnimation[HideControlAreaClip].speed = -1;
                _controlAreaAnimation[HideControlAreaClip].time = _controlAreaAnimation[HideControlAreaClip].length;
                _controlAreaAnimation.Play(HideControlAreaClip);
                _destinationFinder.SetActive(false);
                // Session length is stored in minutes.
                GameDataManager.Instance.GameProcessData.LastGameSession = (Time.time -
                    GameDataManager.Instance.GameProcessData.StartTime) / 60;
                GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "game",
                    GameDataManager.Instance.GameProcessData.Score);
                GameController.Instance.GameOverEvent();
                GameController.Instance.TrySetScore();
                GameDataManager.Instance.UpdateStatistics();
            }
        }

        public override void Tick()
        {
            if (_isActive && _operation != null) _operation();
        }

        public override State GetName()
        {
            return State.FuelOff;
        }

        /// <summary>
        /// Ramps back up without marking a revival as used.
        /// </summary>
        public void Continue()
        {
            _operation = SpeedIncrease;
            _continue = true;
        }

        /// <summary>
        /// A failed revival ends the run with a blackout. A successful one refuels, shows the
        /// control area and restarts the ship after a short delay.
        /// </summary>
        public void Resserect(bool result)
        {
            if (!result)
            {
                GameController.Instance.Blackout();
                return;
            }

            _helpBox.Hide();
            _fuel.FillTank();
            _controlAreaAnimation[HideControlAreaClip].speed = -1;
            _controlAreaAnimation[HideControlAreaClip].time = _controlAreaAnimation[HideControlAreaClip].length;
            _controlAreaAnimation.Play(HideControlAreaClip);
            StartCoroutine(Wiater());
        }

        /// <summary>
        /// After the 0.4 second pause, the collider, movement and trail come back before the speed
        /// ramp resumes.
        /// </summary>
        private IEnumerator Wiater()
        {
            GameController.Instance.ExplosionWave();
            yield return new WaitForSeconds(0.4f);
            _characterController.Character.Collider2D.enabled = true;
            _characterController.StartMove();
            _characterController.PlayTrail();
            _destinationFinder.SetActive(true);
            _operation = SpeedIncrease;
            _isActive = true;
        }

        private void SpeedDecrease()
        {
            _characterController.SpeedChanger -= _speedChanger;
            _characterController.RotationChanger -= _rotationChanger;

            // Clamps to exactly -Speed and -RotationSpeed and ends the ramp, so Tick does nothing
            // more here.
            if (_characterController.SpeedChanger <= -_characterController.Speed)
            {
                _isActive = false;
                _destinationFinder.SetActive(false);
                _characterController.SpeedChanger = -_characterController.Speed;
                _characterController.RotationChanger = -_characterController.RotationSpeed;
                _characterController.StopMove();
                // A revival is offered only if none was used this run and a rewarded ad is loaded.
                // Otherwise the run ends after 0.75 s.
                if (GameDataManager.Instance.GameProcessData.WasResserected ||
                    !GameController.Instance.AdvertisingManager.IsRewardedLoaded())
                {
                    StartCoroutine(BlackoutWaiter());
                }
                else
                {
                    StartCoroutine(FuelOffWaiter());   
                }
            }
        }

        private IEnumerator BlackoutWaiter()
        {
            yield return new WaitForSeconds(.75f);
            GameController.Instance.Blackout();
        }

        private void SpeedIncrease()
        {
            _characterController.SpeedChanger += _speedChanger;
            _characterController.RotationChanger += _rotationChanger;

            // Clamped to 0 before switching, so the Game state resumes with the modifiers cleared.
            if (_characterController.SpeedChanger >= 0)
            {
                _isActive = false;
                _characterController.SpeedChanger = 0f;
                _characterController.RotationChanger = 0;
                GameController.Instance.GameStateManager.SwitchState(State.Game);
            }
        }

        /// <summary>
        /// Hides comets, switches the character's collider to game over, hides the control area,
        /// and shows the help box once the clip has played.
        /// </summary>
        private IEnumerator FuelOffWaiter()
        {
            
            ProcedureMapGenerator.Instance.HideComets();
            _characterController.ColliderGameOver();
            _controlAreaAnimation[HideControlAreaClip].speed = 1;
            _controlAreaAnimation.Play(HideControlAreaClip);
            yield return new WaitForSeconds(_controlAreaAnimation[HideControlAreaClip].length);
            _helpBox.Show();
        }
    }
}
