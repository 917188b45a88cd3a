/*
 * Unity component whose Start and Update callbacks have empty bodies.
 */
using Assets.Scripts.Game;
using UnityEngine;

namespace Assets.Scripts.DataStore
{
    public class LanguageManager : MonoBehaviour
    {
        void Start()
        {
        }

        void Update()
        {
        }
    }
}
