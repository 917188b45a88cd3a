/*
 * Turns the player ship's collisions and trigger contacts into game effects while the state is
 * Game or FuelOff. Solid hits on obstacles, meteors, bullets and satellites play an explosion and
 * crash the ship at the contact point. Triggers raise the static OnPickStar event for stars, track
 * the finish planet being entered, and refuel at its fueling point. Fueling, scaling in
 * OnTriggerStay2D and resetting on exit all rely on the planet kept in _planet. The stay and exit
 * handlers also run during GameOver, so scaling continues after a crash.
 */
using Assets.Scripts.Game.Finish;
using Assets.Scripts.Game.States;
using UnityEngine;

namespace Assets.Scripts.Game.Player
{
    public class CharacterCollider : MonoBehaviour
    {
        [SerializeField] private AudioClip _planetComplete;
        [SerializeField] private AudioClip _starPick;
        [SerializeField] private AudioClip _explosion;

        private AudioSource _audioSource;
        private FinishPlanet _planet;
        private GameStateManager _gameStateManager;

        /// <summary>
        /// Set from outside; every crash and scale call goes through it.
        /// </summary>
        public CharacterController Controller { get; set; }

        /// <summary>
        /// Static events: subscribers receive pickups from any instance and stay subscribed until
        /// they remove themselves.
        /// </summary>
        public static event PickStar OnPickStar;
        public static event FillUp OnFillUp;
        public delegate void PickStar(GenerateObject generateObject);
        public delegate void FillUp();

        private void Start()
        {
            _gameStateManager = GameController.Instance.GameStateManager;
            _audioSource = GetComponent<AudioSource>();
        }

        private void OnCollisionEnter2D(Collision2D col)
        {
            var state = _gameStateManager.CurrentState.GetName();
            // Collisions in any other state, such as GameOver, are ignored.
            if (state != State.Game && state != State.FuelOff) {return;}
            
            var obj = col.gameObject;

            if (obj.CompareTag("StaticObstacle"))
            {
                _audioSource.PlayOneShot(_explosion);
                // The hit obstacle is removed as well as the ship crashing.
                Controller.Crash(col.contacts[0].point);
                ProcedureMapGenerator.Instance.RemoveStaticObject(obj.GetComponent<GenerateObject>());
            }
            else if (obj.CompareTag("Meteor") || obj.CompareTag("Bullet"))
            {
                _audioSource.PlayOneShot(_explosion);
                // Crash runs only when the collision reports a contact point.
                if (col.contacts.Length > 0) {Controller.Crash(col.contacts[0].point);}
            }
            else if (obj.CompareTag("Astronaut"))
            {
                obj.GetComponent<Astronaut>().PickUp();
            }
            else if (obj.CompareTag("Satellite"))
            {
                _audioSource.PlayOneShot(_explosion);
                if (col.contacts.Length > 0)
                {
                    Controller.Crash(col.contacts[0].point);
                    // The satellite is only deactivated, and only when a contact exists.
                    obj.gameObject.SetActive(false);
                }
            }
        }

        private void OnTriggerEnter2D(Collider2D col)
        {
            var state = _gameStateManager.CurrentState.GetName();
            if (state != State.Game && state != State.FuelOff) {return;}

            var obj = col.gameObject;
            
            if (obj.CompareTag("Star"))
            {
                var generateObject = obj.GetComponent<GenerateObject>();
                OnPickStar?.Invoke(generateObject);
                _audioSource.PlayOneShot(_starPick);
            }
            else if (obj.CompareTag("FinishArea"))
            {
                // Remembered until OnTriggerExit2D for a finish area clears it.
                _planet = obj.GetComponent<FinishPlanet>();
            }
            else if (obj.CompareTag("FuelingPoint"))
            {
                // Nothing happens once the planet's IsUsed is true. Out of fuel, the FuelOff state
                // is told to continue before filling up.
                if (_planet.IsUsed) {return;}
                if (state == State.FuelOff) {((FuelOffState) _gameStateManager.CurrentState).Continue();}
                _planet.FillUp();
                OnFillUp?.Invoke();
                _audioSource.PlayOneShot(_planetComplete);
            }else if (obj.CompareTag("Meteor") || obj.CompareTag("Bullet"))
            {
                _audioSource.PlayOneShot(_explosion);
                // Uses the point on the other collider's bounds nearest the ship as the crash point.
                Controller.Crash(col.bounds.ClosestPoint(transform.position));
            }
            else if (obj.CompareTag("Astronaut"))
            {
                obj.GetComponent<Astronaut>().PickUp();
            }
        }

        private void OnTriggerStay2D(Collider2D col)
        {
            var state = _gameStateManager.CurrentState.GetName();
            if (state != State.Game && state != State.FuelOff && state != State.GameOver) { return;}
            if (!col.gameObject.CompareTag("FuelingPoint") || _planet == null) {return;}
            // Runs each physics step while the ship is inside a fueling point, letting the
            // controller scale against the current planet.
            Controller.CalculateScale(_planet);
        }

        private void OnTriggerExit2D(Collider2D col)
        {
            var state = _gameStateManager.CurrentState.GetName();
            if (state != State.Game && state != State.FuelOff && state != State.GameOver) { return;}
            var obj = col.gameObject;
            if (obj.CompareTag("FuelingPoint"))
            {
                // Leaving the fueling point restores the scale, and leaving the finish area
                // forgets the planet.
                Controller.ResetScale();
            }else if (obj.CompareTag("FinishArea"))
            {
                _planet = null;
            }
        }
    }
}
