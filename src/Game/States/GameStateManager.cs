/*
 * Indexes the inspector-assigned states by the name each one reports and switches between them. On
 * a switch it calls Exit on the old state with the new one, then Enter on the new one with the old
 * one. Initialize must run before SwitchState.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.States
{
    public class GameStateManager : MonoBehaviour
    {
        [SerializeField] private AState[] _states;
        public AState CurrentState { get; set; }

        private Dictionary<State, AState> _statesDictionary;

        public void Initialize()
        {
            _statesDictionary = new Dictionary<State, AState>();

            for (int i = 0; i < _states.Length; i++)
            {
                // Dictionary.Add throws if two states report the same name.
                _statesDictionary.Add(_states[i].GetName(), _states[i]);
            }

            SwitchState(State.Menu);
            // The array is dropped once it is indexed, and all later lookups go through the
            // dictionary.
            _states = null;
        }

        public void SwitchState(State newState)
        {
            // On the first switch there is no current state, so only Enter runs and it receives
            // null. An unregistered newState throws KeyNotFoundException.
            if (CurrentState != null)
                CurrentState.Exit(_statesDictionary[newState]);
            var lastState = CurrentState;
            CurrentState = _statesDictionary[newState];
            CurrentState.Enter(lastState);
        }
    }
}
