// Stand-in for Unity's audio components: AudioSource, AudioClip and AudioListener.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        float volumeLevel = 1f;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public float volume
        {
            get => volumeLevel;
            set => volumeLevel = Mathf.Clamp01(value);
        }

        public float pitch { get; set; } = 1f;

        public void Play()
        {
            if (isActiveAndEnabled)
            {
                isPlaying = true;
            }
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>
        /// This does nothing, unlike Unity, which plays the clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }
    }

    public class AudioListener : Behaviour
    {
        static AudioListener()
        {
            Engine.Resetting += () => volume = 1f;
        }

        public static float volume { get; set; } = 1f;
    }
}
