/*
 * Applies float values to the character controller's Speed and RotationSpeed. Each handler first
 * writes the value into its own label, so the label and the setting always change together.
 */
using Assets.Scripts.Game.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class PlayerSpeedManipulator : MonoBehaviour
    {

        [SerializeField]
        private CharacterController _characterController;

        [SerializeField]
        private Text _speedValue;

        [SerializeField]
        private Text _rotationValue;


        public void SpeedChanged(float value)
        {
            _speedValue.text = value.ToString();
            _characterController.Speed = value;
        }

        public void RotationChanged(float value)
        {
            _rotationValue.text = value.ToString();
            _characterController.RotationSpeed = value;
        }
    }
}
