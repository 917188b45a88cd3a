/*
 * Points a screen-space arrow from the character toward the current finish planet and shows the
 * rounded-up distance to it. SetFuelPoint supplies the target transform and its sprite mask, and
 * until it is called LateUpdate does nothing. Each LateUpdate updates the distance text, hides the
 * container while the target's mask is visible, and repositions and rotates the arrow around the
 * character's screen point.
 */
using System;
using Assets.Scripts.Game.Finish;
using Assets.Scripts.Game.States;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Ui
{
    public class DestinationFinder : MonoBehaviour
    {
        [Range(0, 10), SerializeField] private float _radius;
        [SerializeField] private Text _distance;
        [SerializeField] private float _finishSize;
        [SerializeField] private GameObject _destinationContainer;

        private Camera _camera;

        private SpriteMask _renderer;

        private Transform _fuelPoint;
        private Transform Character => GameController.Instance.Character.Center;

        private void Awake()
        {
            _camera = Camera.main;
        }

        private void LateUpdate()
        {
            if (_fuelPoint == null)
            {
                return;
            }

            // The distance is reduced by _finishSize and rounded up. For example, a distance of
            // 12.3 with _finishSize 2 shows 11.
            _distance.text = Math.Ceiling(Vector2.Distance(Character.position, _fuelPoint.position) - _finishSize).ToString();
            // The indicator is shown only while the target's mask is not visible on any camera.
            _destinationContainer.SetActive(!_renderer.isVisible);

            ArrowMove();
        }


        private void ArrowMove()
        {
            transform.position = Camera.main.WorldToScreenPoint(Character.position);

            var deltaPosition = _fuelPoint.position - Character.position;
            // Atan2(x, y) measures the angle from the up axis toward x. A target straight up gives
            // 0 and one straight to the right gives 90.
            var angle = Mathf.Atan2(deltaPosition.x, deltaPosition.y) * Mathf.Rad2Deg;
            var angleToRotate = angle - 10
                                      + Camera.main.WorldToScreenPoint(Character.eulerAngles).z
                                      + transform.localEulerAngles.z;

            var characterPosition = Character.position;
            transform.RotateAround(
                Camera.main.WorldToScreenPoint(characterPosition),
                Vector3.forward,
                -angleToRotate);

            // The label is reset to world identity after its parent has been rotated, which keeps
            // the text upright.
            _distance.transform.rotation = Quaternion.identity;
        }

        /// <summary>
        /// Eases the indicator toward a point _radius units from the character in the target's
        /// direction, or onto the target itself once it is within _radius. The factor 5 * deltaTime
        /// sets the easing rate.
        /// </summary>
        private void CircleMove()
        {
            if (Vector3.Distance(_fuelPoint.position, Character.position) > _radius)
            {
                var delta =
                    (_fuelPoint.position - Character.position);
                Vector3 direction = delta.normalized;
                transform.position = Vector3.Slerp(transform.position,
                    _camera.WorldToScreenPoint(Character.transform.position + direction * _radius),
                    5 * Time.deltaTime);
            }
            else
            {
                transform.position = Vector3.Slerp(transform.position, _camera.WorldToScreenPoint(_fuelPoint.position),
                    5 * Time.deltaTime);
            }
        }

        public void SetFuelPoint(FinishPlanet target)
        {
            _fuelPoint = target.Transform;
            _renderer = target.Planet;
        }
    }
}
