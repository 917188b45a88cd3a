/*
 * Runs the in-game state. Entering from the menu plays the menu-hide and game-UI animations in a
 * coroutine, then starts map generation, records the start time, logs a progression start event
 * and starts the fuel timer. Entering from PostGameState or FuelOffState resumes play at once
 * instead: it restores movement, speed, the destination marker and the fuel timer, and re-enables
 * the character collider. Leaving the state stops the fuel timer.
 */
using Assets.Scripts.DataStore;
using Assets.Scripts.Game.Player;
using Assets.Scripts.Game.Ui;
using GameAnalyticsSDK;
using UnityEngine;
using CharacterController = Assets.Scripts.Game.Player.CharacterController;

namespace Assets.Scripts.Game.States
{
    public class GameState : AState
    {
        [SerializeField] private CharacterController _characterController;
        [SerializeField] private ProcedureMapGenerator _mapGenerator;
        [SerializeField] private GameObject _destinationObject;
        [Space, SerializeField] private Fuel _fuel;
        [SerializeField] private PlanetCounter _planetCounter;

        [Space, SerializeField] private Animation _menuAnimations;
        [SerializeField] private Animation _gameAnimations;

        [Space, SerializeField] private GameObject[] _menuUiItems;

        private readonly string _showGameUi = "GameUIshow";
        private readonly string _hideMenu = "OpenSceneAndGameStart";

        public override void Enter(AState from)
        {
            // Any other source state, including null, matches no case, so Enter does nothing.
            switch (from)
            {
                case MenuState _:
                    StartCoroutine(StartGameWaiter());
                    break;
                case PostGameState _:
                case FuelOffState _:
                    StartCoroutine(ActivateCharacterColliderWaiter());
                    _characterController.StartMove();
                    _characterController.ResetSpeedChanger();
                    _destinationObject.SetActive(true);
                    _fuel.StartTimer();
                    break;
            }
        }

        public override void Exit(AState to)
        {
            _fuel.StopTimer();
        }

        private System.Collections.IEnumerator StartGameWaiter()
        {
            GameDataManager.Instance.ResetGameProcessData();
            _planetCounter.Reset();

            _menuAnimations[_hideMenu].speed = 1;
            _menuAnimations.Play(_hideMenu);
            // Menu items are disabled only after the full length of the hide animation, so they
            // vanish once it has finished.
            yield return new WaitForSeconds(_menuAnimations[_hideMenu].length);

            yield return new WaitForEndOfFrame();

            foreach (var uiItem in _menuUiItems)
            {
                uiItem.SetActive(false);
            }

            _gameAnimations[_showGameUi].speed = 1;
            _gameAnimations.Play(_showGameUi);
            yield return new WaitForEndOfFrame();

            yield return new WaitForSeconds(_gameAnimations[_showGameUi].length);

            _mapGenerator.StartGame();

            // StartTime is set only after both animations and map generation, so it marks the
            // moment play begins rather than the start of the intro.
            GameDataManager.Instance.GameProcessData.StartTime = Time.time;
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "game");

            _fuel.StartTimer();
            _destinationObject.SetActive(true);
        }

        private System.Collections.IEnumerator ActivateCharacterColliderWaiter()
        {
            // The collider is enabled at once. isTrigger is cleared only after 0.75 seconds, so
            // for that span the collider keeps whatever trigger setting it already had.
            _characterController.Character.Collider2D.enabled = true;
            yield return new WaitForSeconds(0.75f);
            _characterController.Character.Collider2D.isTrigger = false;
        }

        public override void Tick()
        {
        }

        public override State GetName()
        {
            return State.Game;
        }
    }
}
