// Stand-in for Unity's ParticleSystem and its emission module.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        internal bool emissionEnabled = true;

        public bool isPlaying { get; private set; }
        public float emissionRate { get; set; } = 10f;
        public float startSize { get; set; } = 1f;
        public EmissionModule emission => new EmissionModule(this);

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>
        /// Does nothing here; Unity removes all live particles from the system.
        /// </summary>
        public void Clear()
        {
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get => system.emissionEnabled;
                set => system.emissionEnabled = value;
            }
        }
    }
}
