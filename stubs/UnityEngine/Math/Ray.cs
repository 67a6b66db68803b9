// Stand-in for UnityEngine.Ray, written for this project: a headless replacement, not Unity.
using System.Globalization;

namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }

        public Vector3 direction { get; }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "Origin: {0}, Dir: {1}", origin, direction);
    }
}
