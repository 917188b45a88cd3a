// Stand-in for UnityEngine's audio (the engine cannot be had here): nothing sounds; sources keep their
// state and the mixer keeps its exposed parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float _length;

        private AudioClip() { }

        public float length { get { return _length; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, _length = frequency > 0 ? lengthSamples / (float) frequency : 0 };
        }
    }

    public class AudioSource : Behaviour
    {
        private bool _isPlaying;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get { return _isPlaying; } }

        /// <summary>
        /// Here isPlaying stays true until Stop, even after a non-looping clip's length has passed;
        /// in Unity it turns false when such a clip ends.
        /// </summary>
        public void Play() { _isPlaying = clip != null; }
        public void Stop() { _isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return _values.TryGetValue(name, out value);
        }
    }
}
