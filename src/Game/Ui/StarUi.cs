/*
 * Flies a pooled star icon in screen space from where a star was picked up to the StarsCounter end
 * point. TuneTransform places it at the screen point of the world position, keeps only the z
 * rotation and turns movement on. Update moves it at _speed * 200 screen units per second and
 * hands it back to StarsCounter once it is within 0.01.
 */
using Assets.Scripts.Game.ObjectPool;
using UnityEngine;

namespace Assets.Scripts.Game.Ui
{
    public class StarUi : PoolObject
    {
        [Range(0, 7), SerializeField] private float _speed;
        
        private bool _isActive;

        private void Update()
        {
            if (!_isActive)
            {
                return;
            }
            Transform.position = Vector3.MoveTowards(Transform.position, StarsCounter.Instance.EndPoint.position,
                _speed * 200 * Time.deltaTime);
            if ((Transform.position - StarsCounter.Instance.EndPoint.position).magnitude < 0.01f)
            {
                // The flag is cleared first, so Update ignores the star once it has been returned
                // to the pool.
                _isActive = false;
                StarsCounter.Instance.OnStarPicked(this);
            }
        }

        public override void TuneTransform(Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var deltaRotation = rotation.eulerAngles;
            deltaRotation.x = 0;
            deltaRotation.y = 0;
            
            Transform.SetParent(parent);
            Transform.position = Camera.main.WorldToScreenPoint(position);
            Transform.localScale = Vector3.one;
            Transform.eulerAngles = deltaRotation;
            GameObject.SetActive(true);
            _isActive = true;
        }
    }
}
