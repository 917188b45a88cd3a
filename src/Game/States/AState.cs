/*
 * Abstract base of the game states: enter and exit hooks that receive the other state, a Tick, and
 * a State name.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States
{
    public abstract class AState : MonoBehaviour
    {
        public abstract void Enter(AState from);

        public abstract void Exit(AState to);

        public abstract void Tick();

        public abstract State GetName();
    }
}
