/*
 * Menu panel that shows the player's statistics, store collection progress and a chart of recent
 * games, all read from GameDataManager. RefreshStatistics runs each time the panel is enabled and
 * fills the text block, the ship and trail progress circles and the chart. The two click handlers
 * switch the chart between scores and stars and repaint the toggle buttons. Open and Close wrap
 * the base panel behaviour with a separate background object.
 */
using Assets.Scripts.DataStore;
using Assets.Scripts.Menu.Panels;
using Assets.Scripts.Menu.Store;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Menu.Statistics
{
    public class StatisticsPanel : APanel
    {
        [Space]
        [Header("Others:")]
        [SerializeField]
        private Text _statisticsVelueText;
        [SerializeField]
        private GameObject _background;
        [SerializeField]
        private StoreManager _storeManager;

        [Space]
        [Header("Chart:")]
        [SerializeField]
        private Image _scoreToggleImage;
        [SerializeField]
        private Text _scoreToggleText;
        [SerializeField]
        private Image _starsToggleImage;
        [SerializeField]
        private Text _starsToggleText;
        [SerializeField]
        private ChartBuilder _chartBuilder;

        [Space]
        [Header("Ships'n'Trails")]
        [SerializeField]
        private Image _shipCircle;
        [SerializeField]
        private Image _trailCircle;
        [SerializeField]
        private Text _shipsCountText;
        [SerializeField]
        private Text _tralisCountText;
        [SerializeField]
        private Text _commonPercentText;

        /// <summary>
        /// Runs on every activation, so the numbers include games played since the panel was last
        /// shown.
        /// </summary>
        private void OnEnable()
        {
            RefreshStatistics();
        }

        public override void Open()
        {
            // The background is shown before the base open and hidden after the base close, so it
            // stays behind the panel for as long as the panel is visible.
            _background.SetActive(true);
            base.Open();
        }

        public override void Close()
        {
            base.Close();
            _background.SetActive(false);
        }

        public override MenuPanelType GetPanelType()
        {
            return MenuPanelType.Statistics;
        }

        public void RefreshStatistics()
        {
            var statistics = GameDataManager.Instance.Statistics;

            string averageResult;

            // Mathf.Repeat(x, 1) is the fractional part: 12.5 has 0.5 and is written as "12.50",
            // while 12.0 has 0 and is written as "12".
            if (Mathf.Repeat(statistics.AverageResult, 1) > 0)
            {
                averageResult = $"{statistics.AverageResult:0.00}";
            }
            else
            {
                averageResult = statistics.AverageResult.ToString();
            }

            // The five values go on separate lines in a fixed order: games, best score, average,
            // total stars and minutes, with the minutes truncated by the int cast.
            var sb = new StringBuilder();

            sb.Append(statistics.GamesCount);
            sb.Append(System.Environment.NewLine);
            sb.Append(statistics.BestScore);
            sb.Append(System.Environment.NewLine);
            sb.Append(averageResult);
            sb.Append(System.Environment.NewLine);
            sb.Append(statistics.TotalStars);
            sb.Append(System.Environment.NewLine);
            sb.Append((int)statistics.TotalMinutes);

            _statisticsVelueText.text = sb.ToString();

            var characters = GameDataManager.Instance.CharacterData;

            // Share of ships opened, used directly as the circle fill: 3 of 12 ships gives 0.25
            // and the text "3/12".
            var characterStars = (float)characters.OpenedCharacters.Count / _storeManager._characters.Length;
            _shipCircle.fillAmount = characterStars;
            _shipsCountText.text = $"{characters.OpenedCharacters.Count}/{_storeManager._characters.Length}";

            var trailStars = (float)characters.OpenedTrails.Count / _storeManager._trails.Length;
            _trailCircle.fillAmount = trailStars;
            _tralisCountText.text = $"{characters.OpenedTrails.Count}/{_storeManager._trails.Length}";

            // Mean of the two shares as a percentage: ships 0.25 and trails 0.5 give 37.5, shown
            // as "37.50%", while an even 50 is shown as "50%".
            var commonProgress = (trailStars + characterStars) / 2 * 100;

            if (Mathf.Repeat(commonProgress, 1) > 0)
            {
                _commonPercentText.text = $"{commonProgress:0.00}%";
            }
            else
            {
                _commonPercentText.text = $"{commonProgress}%";
            }

            // Picks the series that matches the stored toggle; count caps the games to plot at the
            // LastStars length, so 3 games with 10 slots plots 3 and 25 games plots 10.
            var lastData = statistics.ShowByScore ? statistics.LastScores : statistics.LastStars;
            var count = statistics.GamesCount > statistics.LastStars.Length ? statistics.LastStars.Length : statistics.GamesCount;
            _chartBuilder.Build(lastData, count);

            ToggleButtons();
        }

        /// <summary>
        /// Does nothing when scores are already shown; otherwise stores the choice, recolours the
        /// toggles from the stored flag and rebuilds the chart from LastScores.
        /// </summary>
        public void ByScoreClick()
        {
            if (GameDataManager.Instance.Statistics.ShowByScore)
            {
                return;
            }

            GameDataManager.Instance.UpdateChartData(true);
            ToggleButtons();

            var stat = GameDataManager.Instance.Statistics;
            var count = stat.GamesCount > stat.LastStars.Length ? stat.LastStars.Length : stat.GamesCount;
            _chartBuilder.Build(GameDataManager.Instance.Statistics.LastScores, count);
        }

        public void ByStarsClick()
        {
            if (!GameDataManager.Instance.Statistics.ShowByScore)
            {
                return;
            }

            GameDataManager.Instance.UpdateChartData(false);
            ToggleButtons();

            var stat = GameDataManager.Instance.Statistics;
            var count = stat.GamesCount > stat.LastStars.Length ? stat.LastStars.Length : stat.GamesCount;
            _chartBuilder.Build(GameDataManager.Instance.Statistics.LastStars, count);
        }

        /// <summary>
        /// The active tab gets a white background with StatisticsToggleOn text, and the inactive
        /// one gets the ColorUtility.None background with white text.
        /// </summary>
        private void ToggleButtons()
        {
            var toggle = GameDataManager.Instance.Statistics.ShowByScore;
            _scoreToggleImage.color = toggle ? Color.white : ColorUtility.None;
            _scoreToggleText.color = toggle ? ColorUtility.StatisticsToggleOn : Color.white;

            _starsToggleImage.color = toggle ? ColorUtility.None : Color.white;
            _starsToggleText.color = toggle ? Color.white : ColorUtility.StatisticsToggleOn;
        }
    }
}
