using UnityEngine;

namespace Assets.Scripts.Game.Player
{
    /// <summary>
    /// Marks one visible piece of the ship; the controller hides the pieces on a crash.
    /// </summary>
    public class CharacterPart : MonoBehaviour
    {
    }
}
