/*
 * Drives the three footer buttons as one group. Initialize loads the buttons' data and caches each
 * animation name, so it has to run before any show or hide. ShowButtons starts the three show
 * animations at the same time without waiting for them. HideButtons reverses them and waits as
 * long as the right button's clip, which lets a caller hold back until the footer is hidden. The
 * remaining calls pass straight to the middle button.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Menu.FooterPanel
{
    public class Footer : MonoBehaviour
    {
        [SerializeField]
        private FooterButton _leftButton;
        [SerializeField]
        private FooterTextButton _midButton;
        [SerializeField]
        private FooterButton _rightButton;

        public void ShowButtons(UpdateEventsModel updateEvents)
        {
            StartCoroutine(_leftButton.ShowButton(updateEvents.LeftButtonData));
            StartCoroutine(_midButton.ShowButton(updateEvents.MidButtonData));
            StartCoroutine(_rightButton.ShowButton(updateEvents.RightButtonData));
        }

        /// <summary>
        /// Only the right button's clip length is waited on. Its clip is assumed to last as long as
        /// or longer than the others.
        /// </summary>
        public IEnumerator HideButtons()
        {
            _leftButton.Hide();
            _midButton.Hide();
            _rightButton.Hide();
            yield return new WaitForSeconds(_rightButton.GetLenght());
        }

        public void Initialize(UpdateEventsModel updateEvents)
        {
            _leftButton.Initialize(updateEvents.LeftButtonData);
            _midButton.Initialize(updateEvents.MidButtonData);
            _rightButton.Initialize(updateEvents.RightButtonData);
        }

        public void PlayAdditionalAnimation(string animationName)
        {
            _midButton.PlayAdditionalAnimation(animationName);
        }

        public void StopAdditionalAnimation()
        {
            _midButton.StopAdditionalAnimation();
        }

        public void HideMidButton()
        {
            _midButton.Hide();
        }

        public void ToggleMidButton(bool value)
        {
            _midButton.Button.interactable = value;
        }
    }
}
