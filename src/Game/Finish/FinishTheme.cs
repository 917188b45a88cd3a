/*
 * Asset describing one finish-planet look: the satellite and land sprites and whether clouds are
 * shown.
 */
using UnityEngine;
namespace Assets.Scripts.Game.Finish
{
    [CreateAssetMenu(fileName = "FinishTheme")]
    public class FinishTheme : ScriptableObject
    {
        public bool HasClouds;
        public Sprite Satelite;
        public Sprite Land;
    }
}
