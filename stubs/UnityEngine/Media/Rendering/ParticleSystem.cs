// Stand-in for UnityEngine.ParticleSystem, written for this project: headless, not Unity (no particles are simulated).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }
}
