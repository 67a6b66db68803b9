// Stand-in for UnityEngine.Time, written for this project: headless, not Unity. The engine's frame loop advances it.
namespace UnityEngine
{
    public static class Time
    {
        private static double _time;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime => deltaTime;
        public static float time => (float)_time;
        public static float unscaledTime => (float)_time;
        public static float realtimeSinceStartup => (float)_time;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt;
            _time += dt;
        }
    }
}
