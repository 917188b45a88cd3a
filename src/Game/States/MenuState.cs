/*
 * Returns the scene to the menu. On a return from another state it offers an ad video and resets
 * the character, astronaut, background and score display. On every entry it also resets the finish
 * planet index, movement, collider, map, camera and fuel, shows the menu items and plays the
 * menu-hide animation backwards. Game UI items are switched off by a coroutine two frames later.
 * The daily reward check runs last.
 */
using Assets.Scripts.DataStore;
using Assets.Scripts.Game.Finish;
using Assets.Scripts.Game.Player;
using Assets.Scripts.Game.Ui;
using Assets.Scripts.Menu.Temp;
using Assets.Scripts.Services;
using UnityEngine;
using CharacterController = Assets.Scripts.Game.Player.CharacterController;

namespace Assets.Scripts.Game.States
{
    public class MenuState : AState
    {
        [SerializeField] private CharacterController _characterController;
        [SerializeField] private CharacterUiController _characterUiController;
        [SerializeField] private CameraFollow _cameraFollow;
        [Space, SerializeField] private ProcedureMapGenerator _mapGenerator;
        [SerializeField] private Fuel _fuel;
        [SerializeField] private Astronaut _astronaut;
        [SerializeField] private ScoreUi _scoreUi;
        [SerializeField] private BackgroundScroller _backgroundScroller;
        [SerializeField] private Animation _menuAnimations;
        [Space, SerializeField] private GameObject[] _menuUiItems;
        [SerializeField] private GameObject[] _gameUiItems;

        private string _hideMenu = "OpenSceneAndGameStart";

        public override void Enter(AState from)
        {
            // from is null only on the first switch made by GameStateManager.Initialize, so this
            // reset block is skipped at startup.
            if (from != null)
            {
                AdvertisingManager.Instance.TryShowVideo();
                _characterController.Reset();
                _astronaut.Reset();
                _backgroundScroller.Reset();
                _scoreUi.UpdateScores();
            }

            FinishPlanet.Index = 0;
            _characterController.ResetSpeedChanger();
            _characterController.StartMove();
            _characterController.ActivateCollider();
            _characterUiController.Reset();
            _mapGenerator.Reset();
            _cameraFollow.Reset();
            StartCoroutine(HideGameUi());

            foreach (var uiItem in _menuUiItems)
            {
                uiItem.SetActive(true);
            }

            // A speed of -1 with time set to the clip length plays the hide clip from its end back
            // to its start. The menu therefore reappears by reversing the same clip that GameState
            // uses to hide it.
            _menuAnimations[_hideMenu].speed = -1;
            _menuAnimations[_hideMenu].time = _menuAnimations[_hideMenu].length;
            _menuAnimations.Play(_hideMenu);

            GameController.Instance.DailyRewardManager.TryToShow();
        }

        public override void Exit(AState to)
        {
        }

        public override void Tick()
        {
        }

        public override State GetName()
        {
            return State.Menu;
        }

        private System.Collections.IEnumerator HideGameUi()
        {
            _fuel.Reset();
            // The two end-of-frame waits put the hiding of the game UI items two frames after the
            // fuel reset.
            yield return new WaitForEndOfFrame();

            yield return new WaitForEndOfFrame();

            foreach (var uiItem in _gameUiItems)
            {
                uiItem.SetActive(false);
            }
        }
    }
}
