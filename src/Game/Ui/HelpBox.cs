/*
 * Shows a countdown panel. Show activates it and counts down from _startTime to 1, playing one
 * Timer animation per number and revealing the no-thanks button at 3. When the count ends it plays
 * the restart animation. NoThanks hides the panel and asks GameController to black out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Ui
{
    public class HelpBox : MonoBehaviour
    {
        [SerializeField] private int _startTime;
        [SerializeField] private Animation _timerAnimation;
        [SerializeField] private Animation _restartAnimation;
        [SerializeField] private Text _timerText;
        [SerializeField] private GameObject _noThanksButton;

        private readonly string _timerName = "Timer";

        public void Show()
        {
            gameObject.SetActive(true);
            StartCoroutine(TimerTick());
        }

        private IEnumerator TimerTick()
        {
            // With _startTime below 3 the button never appears. With 0 or less the loop is skipped
            // and the restart animation plays at once.
            for (int i = _startTime; i > 0; i--)
            {
                _timerText.text = i.ToString();
                if (i == 3)
                {
                    _noThanksButton.SetActive(true);
                }
                _timerAnimation.Play();
                yield return new WaitForSeconds(_timerAnimation[_timerName].length);
                yield return new WaitForEndOfFrame();
            }
            _restartAnimation.Play();
        }

        public void Hide()
        {
            _noThanksButton.SetActive(false);
            // Deactivating the object also stops a running TimerTick, so the restart animation
            // does not play after Hide.
            gameObject.SetActive(false);
        }

        public void NoThanks()
        {
            Hide();
            GameController.Instance.Blackout();
        }
    }
}
