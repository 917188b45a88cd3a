/*
 * Fades the sprite's alpha from 1 over three seconds after Hide is called. ResetOpacity stops any
 * fade and restores full opacity. The base Awake caches the renderer and the base Update does the
 * fading.
 */
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class OpacityHide : MonoBehaviour
    {
        private SpriteRenderer _spriteRenderer;
        private Color _color;
        private float _time;
        private bool _hide;

        private float _defaultTime = 3;
        
        protected virtual void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            // RGB is captured once here and reused for every later alpha change.
            _color = _spriteRenderer.color;
        }

        protected virtual void Update()
        {
            if (!_hide) {return;}
            
            // Alpha drops by its own share of deltaTime over the remaining time, which spreads what
            // is left evenly across what remains.
            _color.a -= _color.a * Time.deltaTime / _time;
            _time -= Time.deltaTime;
            
            _spriteRenderer.color = _color;
            
            // On the final frame deltaTime is at least the remaining time, so that step removes
            // all remaining alpha or more, leaving it at or below zero.
            if (_time <= 0) {
                _hide = false;
            }
        }

        public void Hide()
        {
            _color.a = 1;
            _time = _defaultTime;
            _hide = true;
        }

        protected void ResetOpacity()
        {
            _hide = false;
            _color.a = 1;
            _spriteRenderer.color = _color;
        }
    }
}
