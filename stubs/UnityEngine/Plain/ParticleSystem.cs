// Stand-in for UnityEngine.ParticleSystem: plain, emits nothing; Play/Stop set isPlaying.
namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        /// <summary>
        /// Only stored; nothing here reads it, whereas in Unity it scales how fast the system
        /// simulates.
        /// </summary>
        public float playbackSpeed { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            isPlaying = true;
            if (withChildren)
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
                    p.isPlaying = true;
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            isPlaying = false;
            if (withChildren)
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
                    p.isPlaying = false;
        }
    }
}
