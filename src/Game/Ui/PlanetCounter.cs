/*
 * Counts planets reached in a run. Each OnFillUp event raises the stored process score by one,
 * plays the counter animation and shows the new score. Reset changes only the text, and GameState
 * pairs it with GameDataManager.ResetGameProcessData.
 */
using Assets.Scripts.DataStore;
using Assets.Scripts.Game.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Ui
{
    public class PlanetCounter : MonoBehaviour
    {
        [SerializeField] private Text _planetCountText;

        private Animation _animation;

        private void Awake()
        {
            _animation = GetComponent<Animation>();
            CharacterCollider.OnFillUp += UpdateScore;
        }

        private void Start()
        {
            Reset();
        }

        public void UpdateScore()
        {
            // The score is incremented before it is displayed, so the first fill-up shows 1.
            GameDataManager.Instance.GameProcessData.Score++;
            _animation.Play();
            _planetCountText.text = GameDataManager.Instance.GameProcessData.Score.ToString();
        }

        public void Reset()
        {
            _planetCountText.text = 0.ToString();
        }

        private void OnDestroy()
        {
            CharacterCollider.OnFillUp -= UpdateScore;
        }
    }
}
