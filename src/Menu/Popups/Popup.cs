/*
 * Base popup that plays one legacy Animation clip forward to show and in reverse to hide. Close is
 * a coroutine, so callers start it with StartCoroutine; the container and background are turned
 * off only after the reverse run ends. Subclasses override Initialize, Open and Close.
 */
using System.Collections;
using Assets.Scripts.Game;
using UnityEngine;

namespace Assets.Scripts.Menu.Popups
{
    public class Popup: MonoBehaviour
    {
        [SerializeField] private GameObject _container;
        [SerializeField] private GameObject _background;
        
        private const string AnimationName = "ShowPopup";
        private Animation _animation;

        protected virtual void Awake()
        {
            _animation = GetComponent<Animation>();
        }

        #region Virtual methods

        public virtual void Initialize()
        {
        }
        
        public virtual void Open()
        {
            _animation[AnimationName].speed = 1.0f;
            _animation.Play(AnimationName);
        }
        
        public virtual IEnumerator Close()
        {
            _animation[AnimationName].speed = -1;

            // If the show clip is still playing, the negative speed sends it back from its current
            // time, so waiting that many seconds covers the rest of the reverse run. Otherwise the
            // clip is started at its end and played backwards over its full length.
            if (_animation.isPlaying)
            {
                yield return new WaitForSeconds(_animation[AnimationName].time);
            }
            else
            {
                _animation[AnimationName].time = _animation[AnimationName].length;
                _animation.Play(AnimationName);
                yield return new WaitForSeconds(_animation[AnimationName].length);
            }

            yield return new WaitForEndOfFrame();
            _background.SetActive(false);
            _container.SetActive(false);
        }
        #endregion
    }
}
