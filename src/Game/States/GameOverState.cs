/*
 * Handles a crash. Entering hides comets, fires the explosion wave and stops the ship. It then
 * either blacks out after 0.75 s or, when a revival is still possible, plays the astronaut
 * sequence and offers the help box. A successful Resserect moves to PostGame. Exit marks the
 * revival as used there, or records the session and statistics when going to the menu.
 */
using System.Collections;
using Assets.Scripts.DataStore;
using Assets.Scripts.Game.Player;
using Assets.Scripts.Game.Ui;
using GameAnalyticsSDK;
using UnityEngine;
using CharacterController = Assets.Scripts.Game.Player.CharacterController;

namespace Assets.Scripts.Game.States
{
    public class GameOverState : AState
    {
        [SerializeField] private CharacterController _characterController;
        [SerializeField] private GameObject _destinationObject;
        [SerializeField] private HelpBox _helpBox;
        [SerializeField] private Astronaut _astronaut;
        [SerializeField] private Animation _controlAreaAnimation;
        private const string HideControlAreaClip = "HideControlArea";

        public override void Enter(AState from)
        {
            ProcedureMapGenerator.Instance.HideComets();
            GameController.Instance.ExplosionWave();
            _characterController.StopMove();
            _destinationObject.SetActive(false);
            // A revival is offered only once per run, and only when a rewarded ad is loaded.
            if (GameDataManager.Instance.GameProcessData.WasResserected ||
                !GameController.Instance.AdvertisingManager.IsRewardedLoaded())
            {
                StartCoroutine(BlackoutWaiter());
            }
            else
            {
                StartCoroutine(HelpBoxWaiter());    
            }
            
        }

        private IEnumerator BlackoutWaiter()
        {
            yield return new WaitForSeconds(.75f);
            GameController.Instance.Blackout();
        }

        public override void Exit(AState to)
        {
            _astronaut.HideHelp();
            _helpBox.Hide();
            // Reversing the hide clip from its end restores the control area, whichever state
            // comes next.
            _controlAreaAnimation[HideControlAreaClip].speed = -1;
            _controlAreaAnimation[HideControlAreaClip].time = _controlAreaAnimation[HideControlAreaClip].length;
            _controlAreaAnimation.Play(HideControlAreaClip);

            if (to is PostGameState)
            {
                GameDataManager.Instance.GameProcessData.WasResserected = true;
            }

            if (to is MenuState)
            {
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
        }

        public override State GetName()
        {
            return State.GameOver;
        }

        /// <summary>
        /// A refused or failed revival ends the run with a blackout.
        /// </summary>
        public void Resserect(bool result)
        {
            if (!result)
            {
                GameController.Instance.Blackout();
                return;
            }
            
            GameController.Instance.GameStateManager.SwitchState(State.PostGame);
        }

       
        /// <summary>
        /// Hides the control area. After 0.75 s it blows up the astronaut at the ship's center and
        /// angle, and after another 0.75 s it shows the help box.
        /// </summary>
        private IEnumerator HelpBoxWaiter()
        {
            _controlAreaAnimation[HideControlAreaClip].speed = 1;
            _controlAreaAnimation.Play(HideControlAreaClip);
            yield return new WaitForSeconds(.75f);
            _astronaut.BlowUp(_characterController.Center.position, _characterController.Transform.eulerAngles.z);
            yield return new WaitForSeconds(.75f);
            _helpBox.Show();
        }
    }
}
