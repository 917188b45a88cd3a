using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Menu.FooterPanel
{
    /// <summary>
    /// Footer button that also shows a label and can loop an extra animation, such as a pulse on
    /// the middle button.
    /// </summary>
    public class FooterTextButton : FooterButton
    {
        [SerializeField] 
        private Text _text;

        private string _currentAnimationName;
        public override void Initialize(UpdateEventData data)
        {
            // The base always takes the clip name; an inactive model leaves the previous text
            // untouched.
            base.Initialize(data);

            if (!data.IsActive) return;

            LoadText(data.Text);
        }

        /// <summary>
        /// An inactive model ends here without reaching the base, so the GameObject's active state
        /// and _hasAction stay as they were. Yielding the base coroutine waits for the whole show
        /// animation to finish. The extra animation starts one frame after that.
        /// </summary>
        public override IEnumerator ShowButton(UpdateEventData data)
        {
            if(!data.IsActive) yield break;
            LoadText(data.Text);
            yield return base.ShowButton(data);
            yield return new WaitForEndOfFrame();
            if(!string.IsNullOrEmpty(data.AdditionalAnimationName))
                PlayAdditionalAnimation(data.AdditionalAnimationName);
        }

        /// <summary>
        /// Clearing the name makes StopAdditionalAnimation do nothing until another loop starts.
        /// The button's rotation is set back to identity.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            ResetAnimation();
        }

        public void PlayAdditionalAnimation(string animationName)
        {
            _currentAnimationName = animationName;
            // Loop mode keeps the extra clip repeating until StopAdditionalAnimation switches it
            // to Once.
            Animation[_currentAnimationName].wrapMode = WrapMode.Loop;
            Animation.Play(_currentAnimationName);
        }

        public void StopAdditionalAnimation()
        {
            if (!string.IsNullOrEmpty(_currentAnimationName))
            {
                // Switching to Once lets the current cycle finish and stop, rather than cutting it
                // off.
                Animation[_currentAnimationName].wrapMode = WrapMode.Once;
            }
        }

        /// <summary>
        /// An empty text keeps the previous string on the label but still passes null to
        /// SetTextWidth.
        /// </summary>
        private void LoadText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                _text.text = text;
                _text.SetTextWidth(_text, text);
            }
            else
            {
                _text.SetTextWidth(_text, null);
            }
        }

        private void ResetAnimation()
        {
            _currentAnimationName = null;
            var rectTransform = Button.GetComponent<RectTransform>();
            rectTransform.rotation = Quaternion.identity;
        }
    }
}
