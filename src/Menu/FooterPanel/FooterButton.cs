/*
 * One animated footer button. Initialize caches the clip name and loads the icon and click event
 * from an UpdateEventData. ShowButton either deactivates the button or plays that clip forward;
 * Hide plays the same clip backwards. _hasAction records whether the button is currently shown, so
 * Hide reverses only a button that ShowButton or Initialize marked active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Assets.Scripts.Menu.FooterPanel
{
    public class FooterButton : MonoBehaviour
    {
        public Image Background;
        public Button Button;
        public Image Image;
        public Animation Animation;

        private bool _hasAction;
        private string _animationName;

        private UnityEvent _lastEvent;

        /// <summary>
        /// Speed is set back to 1 here because Hide leaves the clip at -1. The wait for end of
        /// frame lets the new color, image and event apply before the animation starts. The
        /// coroutine then waits out the clip length.
        /// </summary>
        public virtual IEnumerator ShowButton(UpdateEventData data)
        {
            if (data.IsActive)
            {
                _hasAction = true;
                gameObject.SetActive(true);
            }
            else
            {
                _hasAction = false;
                gameObject.SetActive(false);
                yield break;
            }

            LoadColor(data.Color);
            LoadImage(data.Sprite);
            LoadEvent(data.Event);

            yield return new WaitForEndOfFrame();
            Animation[_animationName].speed = 1f;
            Animation.Play(_animationName,PlayMode.StopAll);
            yield return new WaitForSeconds(Animation[_animationName].length);
        }

        private void LoadColor(Color32 color)
        {
            Background.color = color;
        }

        /// <summary>
        /// Unlike ShowButton, this does not load the color or change the GameObject's active state.
        /// It must run before ShowButton, Hide or GetLenght, which all index the animation by
        /// _animationName.
        /// </summary>
        public virtual void Initialize(UpdateEventData data)
        {
            _animationName = Animation.clip.name;
            _hasAction = data.IsActive;
            LoadImage(data.Sprite);
            LoadEvent(data.Event);
        }

        public virtual void Hide()
        {
            if (!_hasAction) return;

            // Playing backwards from the clip's last moment turns the show animation into a hide
            // animation.
            Animation[_animationName].speed = -1f;
            Animation[_animationName].time = Animation[_animationName].length;
            Animation.Play(_animationName);

            _hasAction = false;
        }

        private void LoadImage(Sprite sprite)
        {
            if (sprite != null)
            {
                Image.gameObject.SetActive(true);
                Image.sprite = sprite;
                Image.SetNativeSize();
            }
            else if(Image)
            {
                Image.gameObject.SetActive(false);
            }
        }

        private void LoadEvent(UnityEvent action)
        {
            // The old listener is removed first so that loading several times does not stack click
            // handlers. The removal matches because delegates to the same method on the same event
            // object compare equal.
            if (_lastEvent != null)
            {
                Button.onClick.RemoveListener(_lastEvent.Invoke);
                _lastEvent = null;
            }
            if (action != null)
            {
                _lastEvent = action;
                Button.onClick.AddListener(action.Invoke);
            }
        }

        public float GetLenght()
        {
            return Animation[_animationName].length;
        }
    }
}
