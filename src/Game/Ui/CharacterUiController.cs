using Assets.Scripts.Game.States;
using UnityEngine;

namespace Assets.Scripts.Game.Ui
{
    /// <summary>
    /// Input of the control area: holding its left or right half turns the ship that way. In the
    /// menu a press starts the run instead.
    /// </summary>
    public class CharacterUiController : MonoBehaviour
    {
        public void OnLeftDown()
        {
            Press(1);
        }

        public void OnRightDown()
        {
            Press(-1);
        }

        public void OnUp()
        {
            GameController.Instance.Character.TurnDirection = 0;
        }

        public void Reset()
        {
            GameController.Instance.Character.TurnDirection = 0;
        }

        private void Press(int direction)
        {
            var gameStateManager = GameController.Instance.GameStateManager;
            if (gameStateManager.CurrentState.GetName() == State.Menu)
            {
                gameStateManager.SwitchState(State.Game);
                return;
            }

            GameController.Instance.Character.TurnDirection = direction;
        }
    }
}
