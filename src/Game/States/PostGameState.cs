/*
 * Brings the character back after a run. On entry it refills the fuel, revives the character and
 * takes the camera position, flattened to z 0, as the target. Each Tick then moves the character
 * toward that point at speed units per second and switches to GameState on arrival.
 */
using Assets.Scripts.Game.Player;
using Assets.Scripts.Game.Ui;
using UnityEngine;
using CharacterController = Assets.Scripts.Game.Player.CharacterController;

namespace Assets.Scripts.Game.States
{
    public class PostGameState : AState
    {
        [SerializeField] private CharacterController _characterController;
        [SerializeField] private Fuel _fuel;

        private Vector3 _destination;

        float speed = 8f;

        public override void Enter(AState from)
        {
            _fuel.FillTank();
            _characterController.Reserect();
            _destination = Camera.main.transform.position;
            // z is zeroed so the character moves within the z 0 plane rather than toward the
            // camera's depth.
            _destination.z = 0;
        }

        public override void Exit(AState to)
        {
        }

        public override void Tick()
        {
            _characterController.Transform.position = Vector3.MoveTowards(_characterController.Transform.position, _destination, speed * Time.deltaTime);
            // MoveTowards returns exactly the target once it is within one step, so this check is
            // reached. Unity's Vector3 equality also tolerates tiny differences.
            if (_characterController.Transform.position == _destination)
            {
                GameController.Instance.GameStateManager.SwitchState(State.Game);
            }
        }

        public override State GetName()
        {
            return State.PostGame;
        }
    }
}
