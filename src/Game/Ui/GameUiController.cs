/*
 * Computes screen measurements shared through static fields and drives the restart effect. Awake
 * converts the canvas rect size into world units through the UI camera and takes its diagonal, and
 * Start records the canvas scale factor. RunEffect switches to the menu, then hides the restart
 * effect object once its animation stops.
 */
using System.Collections;
using Assets.Scripts.Game.States;
using UnityEngine;

namespace Assets.Scripts.Game.Ui
{
    public class GameUiController : MonoBehaviour
    {
        public static float Diagonal;
        public static Vector3 WorldSize;
        public static float Scale;

        [SerializeField] private Camera _uiCamera;
        [SerializeField] private Animation _restartAnimation;
        [SerializeField] private GameObject _restartEffect;

        private RectTransform _rect;

        private void Awake()
        {
            _rect = GetComponent<RectTransform>();

            var height = Camera.main.orthographicSize * 2;
            var width = height * Screen.width / Screen.height;
            WorldSize = _uiCamera.ScreenToWorldPoint(_rect.sizeDelta * _rect.localScale.y);
            // Pythagoras on the x and y of WorldSize. For example, 3 by 4 gives 5.
            Diagonal = Mathf.Sqrt(Mathf.Pow(WorldSize.x, 2) + Mathf.Pow(WorldSize.y, 2));
        }

        private void Start()
        {
            var canvas = GetComponent<Canvas>();
            Scale = canvas.scaleFactor;
        }

        public void ShowRestartEffect()
        {
            _restartAnimation.Play();
        }

        public void RunEffect()
        {
            GameController.Instance.GameStateManager.SwitchState(State.Menu);
            StartCoroutine(HideEffect());
        }

        public IEnumerator HideEffect()
        {
            // Polls once per frame. If the animation is not playing when this is called, the
            // effect is hidden at once.
            while (_restartAnimation.isPlaying)
            {
                yield return new WaitForEndOfFrame();
            }
            _restartEffect.SetActive(false);
        }
    }
}
