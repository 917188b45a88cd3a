/*
 * Drives the music and sound toggles of the pause panel from the shared audio settings in
 * GameDataManager. Start colours both icons from the saved flags. Each toggle flips its own flag,
 * recolours its icon to match and saves the audio settings at once, so the choice survives without
 * any further save.
 */
using Assets.Scripts.DataStore;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Ui
{
    public class PausePanel : MonoBehaviour
    {

        [SerializeField]
        private Image _musicImage;
        [SerializeField]
        private Image _sfxImage;


        void Start()
        {
            var settings = GameDataManager.Instance;
            _musicImage.color = settings.AudioData.MusicIsOn ? ColorUtility.On : ColorUtility.Off;
            _sfxImage.color = settings.AudioData.SoundIsOn ? ColorUtility.On : ColorUtility.Off;

        }

        public void ToggleMusic()
        {
            var settings = GameDataManager.Instance;
            settings.AudioData.MusicIsOn = !settings.AudioData.MusicIsOn;
            _musicImage.color = settings.AudioData.MusicIsOn ? ColorUtility.On : ColorUtility.Off;
            // Saving after every flip keeps stored and shown state in step even if the panel is
            // closed without any other save.
            settings.SaveAudio();
        }
        public void ToggleSound()
        {
            var settings = GameDataManager.Instance;
            settings.AudioData.SoundIsOn = !settings.AudioData.SoundIsOn;
            _sfxImage.color = settings.AudioData.SoundIsOn ? ColorUtility.On : ColorUtility.Off;
            settings.SaveAudio();
        }
    }
}
