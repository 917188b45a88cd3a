/*
 * Moves each assigned cloud left by _cloudSpeed world units every frame. The step is not scaled by
 * frame time, so at 60 fps a speed of 0.1 covers 6 units per second.
 */
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class FinishScroll : MonoBehaviour
    {
        [Range(0f, 10f)]
        [SerializeField]
        private float _cloudSpeed;
        [Range(0f, 10f)]
        [SerializeField]
        private float _landSpeed;
        
        [SerializeField]
        Transform[] _clouds;

        private void Update()
        {            
            for (int i = 0; i < _clouds.Length; i++)
            {
                _clouds[i].transform.position -= new Vector3(_cloudSpeed, 0, 0);
            }
        }
    }
}
