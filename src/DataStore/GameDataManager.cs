/*
 * Owns the game's persisted data objects and exposes them through a static Instance. Awake
 * subscribes to premium purchases and then loads each object from the DataSaver. When an object is
 * missing, it builds defaults and saves them at once, so later readers need no null checks.
 * Callers change the objects directly and then call the matching Save method. Per-run values live
 * in GameProcessData, which is never saved: UpdateStatistics folds them into Statistics, and
 * OnDestroy calls it when the object is destroyed during a run state.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game;
using Assets.Scripts.Game.ObjectPool;
using Assets.Scripts.Game.States;
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.Analytics;

namespace Assets.Scripts.DataStore
{
    public class GameDataManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so any reader must not run before this component's Awake.
        /// </summary>
        public static GameDataManager Instance { get; set; }

        public GameData GameData { get; set; }
        public AudioData AudioData { get; set; }
        public CharacterData CharacterData { get; set; }
        public Statistics Statistics { get; set; }
        public MessageBoxData MessageBoxData { get; set; }
        public GameProcessData GameProcessData { get; set; }
        public DailyRewardInfo DailyRewardInfo { get; set; }

        public int FreeStarsCount;

        private DataSaver _dataSaver;

        private void Awake()
        {
            // The event is static, so OnDestroy must unsubscribe, or the event keeps a reference
            // to this destroyed object.
            Purchaser.OnPremiumBuy += OnPremiumBuy;

            Instance = this;
            _dataSaver = DataSaver.Instance;
            // Created fresh on each launch and never handed to the saver, so per-run values always
            // start at their defaults.
            GameProcessData = new GameProcessData();

            LoadGameData();
            LoadCharactersData();
            LoadAudioData();
            LoadStatisticsData();
            LoadMessageBoxData();
            LoadDailyRewardInfo();
        }

        public void SaveAudio()
        {
            _dataSaver.SaveData(AudioData);
        }

        private void LoadAudioData()
        {
            // A null result means there is no stored copy. First-run defaults turn both channels
            // on and are saved immediately.
            AudioData = _dataSaver.GetData<AudioData>();
            if (AudioData == null)
            {
                AudioData = new AudioData
                {
                    MusicIsOn = true,
                    SoundIsOn = true
                };
                _dataSaver.SaveData(AudioData);
            }
        }
        
        public void UpdateChartData(bool value)
        {
            Statistics.ShowByScore = value;
            _dataSaver.SaveData(Statistics);
        }

        /// <summary>
        /// Adds the finished run to the totals and recomputes the average as total score divided by
        /// game count; for example, scores of 100 and 50 give 150 / 2 = 75. CurrentGameSession
        /// accumulates minutes across the runs of this launch but is not persisted.
        /// </summary>
        public void UpdateStatistics()
        {
            Statistics.GamesCount++;
            Statistics.OveralResult += GameProcessData.Score;
            Statistics.AverageResult = Statistics.OveralResult / Statistics.GamesCount;
            Statistics.TotalStars += GameProcessData.StarsPerGame;
            Statistics.TotalMinutes += GameProcessData.LastGameSession;
            GameProcessData.CurrentGameSession += GameProcessData.LastGameSession;

            // Number of filled slots in the rolling window: GamesCount, capped at the array
            // length, which is 5 by default.
            var maxIndex =
                Statistics.GamesCount > Statistics.LastStars.Length
                    ? Statistics.LastStars.Length
                    : Statistics.GamesCount;
            
            // With 3 games and length 5, maxIndex is 3 and only slot 2 is written, so the slots
            // fill in order. With 7 games, maxIndex is 5: slots 0–3 take the values of slots 1–4,
            // and slot 4 receives this run.
            for (var i = 0; i < maxIndex; i++)
            {
                if (maxIndex - 1 == i)
                {
                    Statistics.LastStars[i] = GameProcessData.StarsPerGame;
                    Statistics.LastScores[i] = GameProcessData.Score;
                }
                else
                {
                    // True only once the window was already full, so older runs shift one slot toward
                    // index 0 and the oldest is dropped.
                    if (Statistics.LastStars.Length < Statistics.GamesCount)
                    { 
                        Statistics.LastStars[i] = Statistics.LastStars[i + 1];
                        Statistics.LastScores[i] = Statistics.LastScores[i + 1];
                    }
                }
            }

            SaveStatistics();
        }
        
        public void SaveStatistics()
        {
            _dataSaver.SaveData(Statistics);
        }

        private void LoadStatisticsData()
        {
            Statistics = _dataSaver.GetData<Statistics>();
            if (Statistics == null)
            {
                // Both windows start with five zero entries, and their length sets how many recent
                // runs UpdateStatistics keeps.
                Statistics = new Statistics
                {
                    LastScores = new[] { 0, 0, 0, 0, 0 },
                    LastStars = new[] { 0, 0, 0, 0, 0 }
                };
                _dataSaver.SaveData(Statistics);
            }
        }

        private void LoadCharactersData()
        {
            CharacterData = _dataSaver.GetData<CharacterData>();
            if (CharacterData == null)
            {
                // New players own only the default ship and trail, and both are selected.
                CharacterData = new CharacterData
                {                    
                    OpenedCharacters = new List<string> { "defaultship" },
                    CurrentCharacter = "defaultship",
                    OpenedTrails = new List<string> { "defaulttrail" },
                    CurrentTrail = "defaulttrail"
                };
                _dataSaver.SaveData(CharacterData);
            }
        }

        /// <summary>
        /// Sets both selections together and saves them; it does not check that the names are in
        /// the opened lists.
        /// </summary>
        public void ChangeCharacterData(string characterName, string trailName)
        {
            CharacterData.CurrentCharacter = characterName;
            CharacterData.CurrentTrail = trailName;

            _dataSaver.SaveData(CharacterData);
        }

        public void SaveCharactersData()
        {
            _dataSaver.SaveData(CharacterData);
        }

        private void LoadGameData()
        {
            GameData = _dataSaver.GetData<GameData>();
            if (GameData == null)
            {
                GameData = new GameData
                {
                    NotificationsOn = false,
                    HasPremium = false,
                    WasRated = false,
                    Stars = 0
                };
                _dataSaver.SaveData(GameData);
            }
        }

        public void SaveGameData()
        {
            _dataSaver.SaveData(GameData);
        }

        private void LoadMessageBoxData()
        {
            MessageBoxData = _dataSaver.GetData<MessageBoxData>();
            if (MessageBoxData == null)
            {
                // With no stored record, the start time is taken from the local clock at first
                // load.
                MessageBoxData = new MessageBoxData()
                {
                    StartDateTime = DateTime.Now,
                    FreeStarsUseCount = 0
                };
                _dataSaver.SaveData(MessageBoxData);
            }
        }

        public void SaveMessageBoxData()
        {
            _dataSaver.SaveData(MessageBoxData);
        }

        private void LoadDailyRewardInfo()
        {
            DailyRewardInfo = _dataSaver.GetData<DailyRewardInfo>();
            if (DailyRewardInfo == null)
            {
                // DateTime.MinValue is earlier than any real time, so comparisons against the
                // current time see the next reward as already past.
                DailyRewardInfo = new DailyRewardInfo()
                {
                    NextDateTime = DateTime.MinValue,
                    OpenedDays = 0
                };
                _dataSaver.SaveData(DailyRewardInfo);
            }
        }

        public void SaveDailyRewardInfo()
        {
            _dataSaver.SaveData(DailyRewardInfo);
        }

        /// <summary>
        /// Clears only the per-run result fields; StartTime and the session times are left
        /// unchanged.
        /// </summary>
        public void ResetGameProcessData()
        {
            GameProcessData.WasResserected = false;
            GameProcessData.Score = 0;
            GameProcessData.StarsPerGame = 0;
        }

        /// <summary>
        /// Handler for the static purchase event: it marks premium and saves immediately.
        /// </summary>
        public void OnPremiumBuy()
        {
            GameData.HasPremium = true;
            SaveGameData();
        }

        private void OnDestroy()
        {
            Purchaser.OnPremiumBuy -= OnPremiumBuy;

            // Reads the state through GameController.Instance, so that instance must still be
            // reachable while this object is destroyed.
            var name = GameController.Instance.GameStateManager.CurrentState.GetName();
            if (name == State.Game ||
                name == State.GameOver ||
                name == State.PostGame ||
                name == State.FuelOff)
            {
                // Time.time is in seconds since startup, so dividing by 60 gives minutes; a run
                // started at 30 s and closed at 150 s records 2 minutes.
                GameProcessData.LastGameSession = (Time.time - GameProcessData.StartTime) / 60;
                UpdateStatistics();
            }
        }
    }
}
