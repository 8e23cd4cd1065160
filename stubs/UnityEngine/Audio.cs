// Stand-in for Unity's audio components: AudioSource, AudioClip and AudioListener.
using System.Collections.Generic;
using System.Collections.Immutable;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        ImmutableList<AudioClip> oneShots = ImmutableList<AudioClip>.Empty;
        float volumeLevel = 1f;
        float pitchLevel = 1f;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public IReadOnlyList<AudioClip> OneShots => oneShots;
        public bool isPlaying { get; private set; }

        public float volume
        {
            get => volumeLevel;
            set => volumeLevel = Mathf.Clamp01(value);
        }

        public float pitch
        {
            get => pitchLevel;
            set => pitchLevel = Mathf.Clamp(value, -3f, 3f);
        }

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

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (isActiveAndEnabled)
            {
                oneShots = oneShots.Add(clip);
            }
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
