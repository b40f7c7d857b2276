// Stand-in for Unity's audio (AudioListener, AudioSource, AudioClip): nothing is heard; a source
// plays a clip for the clip's length of frame time, a looping one until it is stopped.
namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom,
    }

    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency == 0 ? 0 : (float)samples / frequency; } }

        /// <summary>
        /// A silent clip of samples / frequency seconds.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool ignoreListenerVolume;
        /// <summary>
        /// playOnAwake is stored but never acted on in this stub, unlike Unity, which plays the
        /// clip when the source awakes.
        /// </summary>
        public bool playOnAwake = true;
        public AudioRolloffMode rolloffMode;
        float _playingUntil = -1;
        bool _looping;

        public bool isPlaying
        {
            get { return _looping || Time.realtimeSinceStartup < _playingUntil; }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            _looping = loop;
            _playingUntil = Time.realtimeSinceStartup + clip.length;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot == null)
            {
                return;
            }
            _playingUntil = Mathf.Max(_playingUntil, Time.realtimeSinceStartup + oneShot.length);
        }

        public void Stop()
        {
            _looping = false;
            _playingUntil = -1;
        }
    }
}
