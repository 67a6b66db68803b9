// Stand-in for UnityEngine.Random, written for this project: a headless replacement, not Unity.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _rng = new System.Random();

        public static void InitState(int seed)
        {
            _rng = new System.Random(seed);
        }

        // 0..1, both ends inclusive.
        public static float value => _rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        // min inclusive, max exclusive; returns min when max <= min.
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive > minInclusive ? _rng.Next(minInclusive, maxExclusive) : minInclusive;

        // Both ends inclusive.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
    }
}
