using Assets.Scripts.Game.Finish;
using Assets.Scripts.Game.States;
using UnityEngine;

namespace Assets.Scripts.Game.Player
{
    /// <summary>
    /// Flies the ship: while moving it turns in the held direction and goes forward along its up.
    /// The ship itself (Character) is built under this object by the CharacterCreator.
    /// </summary>
    public class CharacterController : MonoBehaviour
    {
        public float Speed;
        public float RotationSpeed;

        /// <summary>
        /// Added to Speed and RotationSpeed; the fuel-off slowdown runs them down to minus those.
        /// </summary>
        public float SpeedChanger { get; set; }
        public float RotationChanger { get; set; }

        /// <summary>
        /// 1 turns left (counter-clockwise), -1 turns right, 0 flies straight.
        /// </summary>
        public int TurnDirection { get; set; }

        public Character Character { get; set; }
        public Transform Transform { get; private set; }
        public Transform Center => Character.Center;

        private bool _isMoving;

        private void Awake()
        {
            Transform = transform;
        }

        private void Update()
        {
            if (!_isMoving)
            {
                return;
            }

            var angles = Transform.eulerAngles;
            angles.z += TurnDirection * (RotationSpeed + RotationChanger) * Time.deltaTime;
            Transform.eulerAngles = angles;
            Transform.Translate(VectorUtility.Up * (Speed + SpeedChanger) * Time.deltaTime);
        }

        public void StartMove()
        {
            _isMoving = true;
        }

        public void StopMove()
        {
            _isMoving = false;
            if (Character.Trail != null)
            {
                Character.Trail.Stop();
            }
        }

        public void PlayTrail()
        {
            if (Character.Trail != null)
            {
                Character.Trail.Play();
            }
        }

        public void Crash(Vector2 point)
        {
            Character.DestroyEffect.transform.position = point;
            Character.DestroyEffect.Play();
            ShowParts(false);
            // Off and a trigger, so a revived ship starts as a trigger (see GameState).
            ColliderGameOver();
            GameController.Instance.GameStateManager.SwitchState(State.GameOver);
        }

        public void ColliderGameOver()
        {
            Character.Collider2D.enabled = false;
            Character.Collider2D.isTrigger = true;
        }

        public void ActivateCollider()
        {
            Character.Collider2D.enabled = true;
            Character.Collider2D.isTrigger = false;
        }

        public void Reserect()
        {
            ShowParts(true);
            PlayTrail();
        }

        /// <summary>
        /// Puts the ship back at the origin, upright and whole, for a new run.
        /// </summary>
        public void Reset()
        {
            Transform.position = VectorUtility.Zero;
            Transform.rotation = Quaternion.identity;
            ResetScale();
            ShowParts(true);
            Character.TrailRenderer.Clear();
            if (Character.Trail != null)
            {
                Character.Trail.Clear();
            }
            PlayTrail();
            ActivateCollider();
        }

        public void ResetSpeedChanger()
        {
            SpeedChanger = 0;
            RotationChanger = 0;
        }

        /// <summary>
        /// Inside a fuelling point the ship and its trail shrink with the distance to the planet's
        /// centre over planet.Distance; they never grow above full size.
        /// </summary>
        public void CalculateScale(FinishPlanet planet)
        {
            var scale = Vector2.Distance(Center.position, planet.Transform.position) / planet.Distance;
            if (scale > 1f)
            {
                scale = 1f;
            }
            SetScale(scale);
        }

        public void ResetScale()
        {
            SetScale(1f);
        }

        private void SetScale(float scale)
        {
            Character.Transform.localScale = VectorUtility.One * scale;
            Character.TrailRenderer.widthMultiplier = Character.StarterWidth * scale;
            Character.TrailRenderer.time = Character.StarterTime * scale;

            if (Character.Trail != null)
            {
                var main = Character.Trail.main;
                main.startSizeMultiplier = Character.ParticleStartSize * scale;
                main.startLifetimeMultiplier = Character.ParticleStartLifetime * scale;
            }
        }

        private void ShowParts(bool value)
        {
            for (var i = 0; i < Character.Parts.Length; i++)
            {
                Character.Parts[i].gameObject.SetActive(value);
            }
        }
    }
}
