/*
 * Lets a solid generated obstacle be knocked away. Force turns its collider into a trigger, pushes
 * it away from a given point and fades it out with an animation, after which ProcedureMapGenerator
 * removes it. OnEnable restores solidity, rest and full opacity so that a reused object starts
 * fresh.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Obstacles
{
    public class Forcible : MonoBehaviour
    {
        private Collider2D _collider;
        private Rigidbody2D _rigidbody2D;
        private GenerateObject _generateObject;
        private Transform _transform;
        private SpriteRenderer _spriteRenderer;

        private Animation _animation;
        private readonly string _clipName = "OpacityHide";

        private void Awake()
        {
            _collider = GetComponent<Collider2D>();
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _animation = GetComponent<Animation>();
            _generateObject = GetComponent<GenerateObject>();
            _rigidbody2D = GetComponent<Rigidbody2D>();
            _transform = transform;
        }

        private void OnEnable()
        {
            // Becomes solid and at rest again on reuse after Force turned it into a trigger.
            _collider.isTrigger = false;
            _rigidbody2D.velocity = Vector2.zero;
            var color = _spriteRenderer.color;
            color.a = 1;
            _spriteRenderer.color = color;
        }

        public void Force(Vector3 point)
        {
            _collider.isTrigger = true;
            var direction = _transform.position - point;
            // The impulse has a fixed magnitude of 10 along the direction from the point to the
            // object. If the point equals the object's position, the normalized vector is zero and
            // no push happens.
            _rigidbody2D.AddForce(direction.normalized * 10, ForceMode2D.Impulse);
            StartCoroutine(OpacityHideWaiter());
        }

        private System.Collections.IEnumerator OpacityHideWaiter()
        {
            _animation.Play(_clipName);
            
            // Removal waits for the clip's full length plus the end of one more frame.
            yield return new WaitForSeconds(_animation[_clipName].length);
            yield return new WaitForEndOfFrame();

            ProcedureMapGenerator.Instance.RemoveStaticObject(_generateObject);
        }
    }
}
