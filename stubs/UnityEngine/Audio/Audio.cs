// Stand-in for the Unity engine (AudioSource, AudioClip, UnityEngine.Audio.AudioMixer): playback state on the game clock, no sound.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField]
        private float _length = 1f;

        public float length => _length;
    }

    public class AudioSource : Behaviour
    {
        private bool _playing;
        private bool _paused;
        private float _endTime;
        private float _remaining;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        public bool isPlaying => _playing && !_paused && (loop || Time.time < _endTime);

        public void Play()
        {
            _playing = true;
            _paused = false;
            _endTime = Time.time + (clip != null ? clip.length : 0f);
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
        }

        public void Pause()
        {
            if (_playing && !_paused)
            {
                _paused = true;
                _remaining = _endTime - Time.time;
            }
        }

        public void UnPause()
        {
            if (_paused)
            {
                _paused = false;
                _endTime = Time.time + _remaining;
            }
        }

        /// <summary>
        /// Empty here, so no playback is tracked, unlike Unity, which plays the clip once alongside
        /// the source's own clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }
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
