/*
 * Shows the best score from saved statistics at start. UpdateScores refreshes the best score and
 * the current score from GameDataManager, then activates the score object so both become visible.
 */
using Assets.Scripts.DataStore;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Menu.Temp
{
    public class ScoreUi : MonoBehaviour
    {
        [SerializeField]
        private Text _bestScore;

        [SerializeField]
        private Text _score;

        [SerializeField]
        private GameObject _scoreObject;
        
        public void Start()
        {
            _bestScore.text = GameDataManager.Instance.Statistics.BestScore.ToString();
        }

        public void UpdateScores()
        {
            _bestScore.text = GameDataManager.Instance.Statistics.BestScore.ToString();
            _score.text = GameDataManager.Instance.GameProcessData.Score.ToString();
            
            _scoreObject.SetActive(true);
        }
    }
}
