/*
 * Central scene object that holds the map, character, store, state machine, UI and service
 * references and exposes itself through a static Instance. Awake requests 60 fps and publishes
 * Instance. Start initializes the store and then the state machine, and Update forwards each frame
 * to the current state's Tick. Its public methods link UI and game logic: reviving through a
 * rewarded video, pushing nearby objects away, sending run analytics and recording a new best
 * score.
 */
using Assets.Modules.DailyReward.Scripts;
using Assets.Scripts.DataStore;
using Assets.Scripts.Game.Obstacles;
using Assets.Scripts.Game.Player;
using Assets.Scripts.Game.States;
using Assets.Scripts.Game.Ui;
using Assets.Scripts.Menu;
using Assets.Scripts.Menu.Facebook;
using Assets.Scripts.Menu.Popups;
using Assets.Scripts.Menu.Store;
using Assets.Scripts.Services;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.Analytics;

namespace Assets.Scripts.Game
{
    public class GameController : MonoBehaviour
    {
        public static GameController Instance;

        public ProcedureMapGenerator MapGenerator;
        public Player.CharacterController Character;
        public StoreManager StoreManager;
        public GameStateManager GameStateManager;

        [Space]
        [Header("UI")]
        public GameUiController GameUiController;
        public PopupController PopupController;
        public MenuUiController MenuUiController;

        [Space]
        [Header("Services:")]
        public PlatformServices PlatformServices;
        public Purchaser Purchaser;
        public AdvertisingManager AdvertisingManager;
        public Socials Socials;
        public FacebookManager FacebookManager;
        public DailyRewardManager DailyRewardManager;

        private void Awake()
        {
            Application.targetFrameRate = 60;
            Instance = this;
        }

        private void Start()
        {
            StoreManager.Initialize();
            GameStateManager.Initialize();
        }

        private void Update()
        {
            GameStateManager.CurrentState.Tick();
        }

        /// <summary>
        /// Precondition: the current state is FuelOff or GameOver, because any other state throws
        /// on the GameOver cast. That state's Resserect is passed as the callback for the rewarded
        /// video.
        /// </summary>
        public void Resserect()
        {
            if (GameStateManager.CurrentState.GetName() == State.FuelOff)
            {
                AdvertisingManager.Instance.WatchRewardedVideo(((FuelOffState)GameStateManager.CurrentState).Resserect);
            }
            else
            {
                AdvertisingManager.Instance.WatchRewardedVideo(((GameOverState)GameStateManager.CurrentState).Resserect);
            }
        }

        public void Blackout()
        {
            GameUiController.ShowRestartEffect();
        }

        /// <summary>
        /// Finds colliders on the Forcible layer within the UI's Diagonal radius of the character's
        /// centre and calls Force on each with that centre; every hit must carry a Forcible
        /// component.
        /// </summary>
        public void ExplosionWave()
        {
            var mask = LayerMask.GetMask("Forcible");
            var targets = Physics2D.OverlapCircleAll(Character.Center.position, GameUiController.Diagonal, mask);

            foreach (var item in targets)
            {
                item.GetComponent<Forcible>().Force(Character.Center.position);
            }
        }

        /// <summary>
        /// Reads the per-run values, so it must run before ResetGameProcessData clears them, or it
        /// reports a zero score and zero stars.
        /// </summary>
        public void GameOverEvent()
        {
            var processData = GameDataManager.Instance.GameProcessData;

            Analytics.CustomEvent("crash", new System.Collections.Generic.Dictionary<string, object>()
            {
                {"game_session", processData.LastGameSession},
                {"was_resserected", processData.WasResserected},
                {"score", processData.Score},
                {"stars", processData.StarsPerGame}
            });

            Analytics.CustomEvent("score_complete", new System.Collections.Generic.Dictionary<string, object>
            {
                {"score", processData.Score},
            });
        }

        /// <summary>
        /// Only a strictly higher score is reported and saved. For example, with a best of 120 and
        /// a run of 150, FacebookManager receives 150 and BestScore becomes 150, while a run of 120
        /// changes nothing.
        /// </summary>
        public void TrySetScore()
        {
            if (GameDataManager.Instance.GameProcessData.Score > GameDataManager.Instance.Statistics.BestScore)
            {
                FacebookManager.SetScore(GameDataManager.Instance.GameProcessData.Score);
                GameDataManager.Instance.Statistics.BestScore = GameDataManager.Instance.GameProcessData.Score;
                GameDataManager.Instance.SaveStatistics();
            }
        }
    }
}
