/*
 * Holds the persisted music and sound on/off flags.
 */
namespace Assets.Scripts.DataStore
{
    public class AudioData
    {
        public bool MusicIsOn { get; set; }
        public bool SoundIsOn { get; set; }
    }
}
