// Stand-in for UnityEngine.AnimationCurve, written for this project: a headless replacement, not Unity.
// Holds the two keys EaseInOut makes (sorted by time, flat tangents).

namespace UnityEngine
{
    public class AnimationCurve
    {
        private readonly float _time0, _value0, _time1, _value1;

        private AnimationCurve(float time0, float value0, float time1, float value1)
        {
            _time0 = time0;
            _value0 = value0;
            _time1 = time1;
            _value1 = value1;
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return timeStart.CompareTo(timeEnd) > 0
                ? new AnimationCurve(timeEnd, valueEnd, timeStart, valueStart)
                : new AnimationCurve(timeStart, valueStart, timeEnd, valueEnd);
        }

        // Cubic Hermite between the keys; clamped to the first/last key outside their range.
        public float Evaluate(float time)
        {
            if (time <= _time0)
            {
                return _value0;
            }
            if (time >= _time1)
            {
                return _value1;
            }
            float s = (time - _time0) / (_time1 - _time0), s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * _value0 + (-2f * s3 + 3f * s2) * _value1;
        }
    }
}
