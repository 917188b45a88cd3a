/*
 * Pushes the saved music and sound on/off flags into two exposed parameters of an audio mixer, 0
 * when on and -80 when off. Start applies both once, and each Update method re-reads its flag, so
 * it can be called again after the flag changes.
 */
using Assets.Scripts.DataStore;
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Scripts
{
    public class AudioManager : MonoBehaviour
    {
        [SerializeField]
        private AudioMixer _mixer;
        private readonly string _sound = "SoundVolume";
        private readonly string _music = "MusicVolume";

        private const int MinSound = -80;

        private void Start()
        {
            UpdateMusic();
            UpdateSound();
        }

        public void UpdateMusic()
        {
            var value = GameDataManager.Instance.AudioData.MusicIsOn ? 0 : MinSound;
            _mixer.SetFloat(_music, value);
        }

        public void UpdateSound()
        {
            var value = GameDataManager.Instance.AudioData.SoundIsOn ? 0 : MinSound;
            _mixer.SetFloat(_sound, value);
        }        
    }
}
