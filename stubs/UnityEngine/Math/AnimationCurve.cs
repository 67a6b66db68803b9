// Stand-in for UnityEngine.AnimationCurve, written for this project: a headless replacement, not Unity.
using System;

namespace UnityEngine
{
    public class AnimationCurve
    {
        private Keyframe[] _keys;

        public AnimationCurve()
        {
            _keys = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        // Copies in and out, sorted by time.
        public Keyframe[] keys
        {
            get => (Keyframe[])_keys.Clone();
            set
            {
                _keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(_keys, (p, q) => p.time.CompareTo(q.time));
            }
        }

        public int length => _keys.Length;

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        // Cubic Hermite between neighbouring keys; clamped to the first/last key outside their range.
        public float Evaluate(float time)
        {
            int n = _keys.Length;
            if (n == 0)
            {
                return 0f;
            }
            if (time <= _keys[0].time)
            {
                return _keys[0].value;
            }
            if (time >= _keys[n - 1].time)
            {
                return _keys[n - 1].value;
            }
            int i = 1;
            while (_keys[i].time < time)
            {
                i++;
            }
            Keyframe k0 = _keys[i - 1], k1 = _keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
                + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
        }
    }
}
