/*
 * Orbits the object around its parent's position at _speed degrees per second about the back axis.
 * When the object is selected, a cyan gizmo of radius _radius is drawn around the centre.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Obstacles
{
    public class RotatingObstacle : MonoBehaviour
    {
        [Range(0, 25)]
        [SerializeField] private float _speed;

        [Range(0, 10)] 
        [SerializeField] private float _radius;

        [SerializeField] private Transform _center;
        [SerializeField] private bool _showGizmos;

        private Transform _transform;
        private bool _isActive;

        private void OnDrawGizmosSelected()
        {
            if (_showGizmos)
            {
                Gizmos.color = Color.cyan;
                Gizmos.DrawWireSphere(_center.position, _radius);
            }
        }

        private void Awake()
        {
            _transform = transform;
            // Awake replaces the serialized _center with the parent. _radius only sizes the gizmo;
            // the orbit radius is the object's existing distance from the centre.
            _center = _transform.parent;
            _isActive = true;
        }

        private void OnEnable()
        {
            _isActive = true;
        }

        private void Update()
        {
            if (_isActive) {_transform.RotateAround(_center.position, Vector3.back, _speed * Time.deltaTime);}
        }
    }
}
