// Stand-in for UnityEngine.Mathf, written for this project: a headless replacement, not Unity.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public const float Infinity = float.PositiveInfinity;

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Abs(float f) => Math.Abs(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Log10(float f) => (float)Math.Log10(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);

        public static float MoveTowards(float current, float target, float maxDelta)
        {
            return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
        }

        public static float Repeat(float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);

        public static float DeltaAngle(float current, float target)
        {
            float delta = Repeat(target - current, 360f);
            return delta > 180f ? delta - 360f : delta;
        }

        // Critically damped spring, integrated with a rational approximation of exp(-omega * dt).
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            if (deltaTime <= 0f)
            {
                return current;
            }
            smoothTime = Math.Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float k = omega * deltaTime;
            float decay = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
            float maxChange = maxSpeed * smoothTime;
            float change = Clamp(current - target, -maxChange, maxChange);
            float goal = current - change;
            float temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            float result = goal + (change + temp) * decay;
            if ((target - current > 0f) == (result > target))
            {
                result = target;
                currentVelocity = 0f;
            }
            return result;
        }

        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
        {
            return SmoothDampAngle(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
        }

        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            return SmoothDamp(current, current + DeltaAngle(current, target), ref currentVelocity, smoothTime, maxSpeed, deltaTime);
        }

        // 2D gradient (Perlin) noise mapped to roughly 0..1; equals 0.5 on integer lattice points.
        public static float PerlinNoise(float x, float y)
        {
            int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y);
            float fx = x - xi, fy = y - yi;
            float u = Fade(fx), v = Fade(fy);
            float n00 = Grad(xi, yi, fx, fy), n10 = Grad(xi + 1, yi, fx - 1f, fy);
            float n01 = Grad(xi, yi + 1, fx, fy - 1f), n11 = Grad(xi + 1, yi + 1, fx - 1f, fy - 1f);
            float nx0 = n00 + (n10 - n00) * u, nx1 = n01 + (n11 - n01) * u;
            float n = nx0 + (nx1 - nx0) * v;
            // The result is clamped to 0..1 here, while Unity's PerlinNoise may return values
            // slightly below 0 or above 1.
            return Clamp01(0.5f + n * 0.7071068f);
        }

        private static readonly int[] Perm = BuildPermutation();
        private static readonly float[] GradX = { 1f, 0.7071068f, 0f, -0.7071068f, -1f, -0.7071068f, 0f, 0.7071068f };
        private static readonly float[] GradY = { 0f, 0.7071068f, 1f, 0.7071068f, 0f, -0.7071068f, -1f, -0.7071068f };

        private static int[] BuildPermutation()
        {
            int[] p = new int[256];
            for (int i = 0; i < 256; i++)
            {
                p[i] = i;
            }
            uint s = 0x2545F491u;
            for (int i = 255; i > 0; i--)
            {
                s ^= s << 13;
                s ^= s >> 17;
                s ^= s << 5;
                int j = (int)(s % (uint)(i + 1));
                (p[i], p[j]) = (p[j], p[i]);
            }
            return p;
        }

        private static float Fade(float t) => t * t * t * (t * (t * 6f - 15f) + 10f);

        private static float Grad(int ix, int iy, float dx, float dy)
        {
            int h = Perm[(Perm[ix & 255] + iy) & 255] & 7;
            return GradX[h] * dx + GradY[h] * dy;
        }
    }
}
