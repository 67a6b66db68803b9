// Stand-in for Unity's physics (colliders, CharacterController, queries, trigger messages), written for this project:
// headless, not Unity. Boxes are taken as the axis-aligned box around them; a CharacterController as the box around its capsule.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore
    }

    /// <summary>
    /// Only None and Below exist here, whereas Unity's CollisionFlags also has Sides and Above.
    /// </summary>
    public enum CollisionFlags
    {
        None = 0,
        Below = 4
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    /// <summary>
    /// Only collider and distance are filled, while Unity's RaycastHit also gives the hit point and
    /// normal.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        internal abstract void GetBounds(out Vector3 min, out Vector3 max);

        internal bool Live => this && enabled && gameObject.activeInHierarchy;

        internal bool Touches(Collider other)
        {
            GetBounds(out Vector3 aMin, out Vector3 aMax);
            other.GetBounds(out Vector3 bMin, out Vector3 bMax);
            return aMin.x <= bMax.x && aMax.x >= bMin.x && aMin.y <= bMax.y && aMax.y >= bMin.y && aMin.z <= bMax.z && aMax.z >= bMin.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 mid = transform.TransformPoint(center);
            Vector3 e = Vector3.Scale(transform.lossyScale, size) * 0.5f;
            Quaternion r = transform.rotation;
            Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
            var half = new Vector3(
                Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            min = mid - half;
            max = mid + half;
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public float stepOffset = 0.3f;

        internal readonly HashSet<Collider> inside = new HashSet<Collider>();

        public bool isGrounded { get; private set; }

        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 mid = transform.position + center;
            var half = new Vector3(radius, height * 0.5f, radius);
            min = mid - half;
            max = mid + half;
        }

        /// <summary>Moves by motion unless disabled; coming down onto a solid collider below, it stands on its top.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (!Live) return CollisionFlags.None;
            float oldBottom = transform.position.y + center.y - height * 0.5f;
            Vector3 target = transform.position + motion;
            isGrounded = false;

            // Only downward landing is resolved, so sideways and upward motion pass through
            // solids, which Unity's controller collides with and slides along.
            if (motion.y <= 0f)
            {
                foreach (Collider solid in Physics.All().Where(c => !c.isTrigger && c.gameObject != gameObject))
                {
                    solid.GetBounds(out Vector3 min, out Vector3 max);
                    bool above = target.x >= min.x && target.x <= max.x && target.z >= min.z && target.z <= max.z;
                    float bottom = target.y + center.y - height * 0.5f;
                    if (above && oldBottom >= max.y - stepOffset && bottom <= max.y)
                    {
                        target.y += max.y - bottom;
                        isGrounded = true;
                    }
                }
            }

            transform.position = target;
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        internal static IEnumerable<Collider> All() =>
            Engine.SceneObjects.ToArray().SelectMany(go => go.components.OfType<Collider>()).Where(c => c.Live);

        private static IEnumerable<Collider> Query(int layerMask, QueryTriggerInteraction triggers) =>
            All().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && triggers == QueryTriggerInteraction.Ignore));

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            foreach (Collider c in Query(layerMask, queryTriggerInteraction))
            {
                c.GetBounds(out Vector3 min, out Vector3 max);
                var closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                if ((closest - position).sqrMagnitude <= radius * radius) return true;
            }
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(ray.origin, 0f, ray.direction, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance,
            int layerMask, QueryTriggerInteraction queryTriggerInteraction) =>
            Cast(origin, radius, direction.normalized, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        /// <summary>The nearest collider along the ray, each box grown by the radius of the swept sphere.</summary>
        private static bool Cast(Vector3 origin, float radius, Vector3 dir, out RaycastHit hitInfo, float maxDistance,
            int layerMask, QueryTriggerInteraction triggers)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (Collider c in Query(layerMask, triggers))
            {
                c.GetBounds(out Vector3 min, out Vector3 max);
                min -= Vector3.one * radius;
                max += Vector3.one * radius;
                if (SlabTest(origin, dir, min, max, out float t) && t <= best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c, distance = t };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// Starting inside a box keeps near at 0, so a ray or sphere that begins in a collider hits
        /// it at distance 0, while Unity's Raycast and SphereCast do not report colliders they
        /// start inside.
        /// </summary>
        private static bool SlabTest(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float hit)
        {
            float near = 0f, far = float.MaxValue;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(dd[i]) < 1e-8f)
                {
                    if (oo[i] < lo[i] || oo[i] > hi[i]) { hit = 0f; return false; }
                    continue;
                }
                float t1 = (lo[i] - oo[i]) / dd[i], t2 = (hi[i] - oo[i]) / dd[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            hit = near;
            return near <= far;
        }

        /// <summary>Sends OnTriggerEnter when a controller comes inside a trigger: to the trigger's object and to the controller's.</summary>
        internal static void StepTriggers()
        {
            Collider[] all = All().ToArray();
            foreach (CharacterController cc in all.OfType<CharacterController>())
            {
                var now = new HashSet<Collider>(all.Where(c => c.isTrigger && c != cc && c.Touches(cc)));
                // Only entering is reported, and only between a controller and a trigger; no
                // OnTriggerStay or OnTriggerExit is sent, though Unity sends both as well.
                foreach (Collider trigger in now.Where(t => !cc.inside.Contains(t)).ToArray())
                {
                    foreach (Behaviour b in trigger.gameObject.components.OfType<Behaviour>().ToArray())
                        if (b.awoken) Messages.Send(b, "OnTriggerEnter", cc);
                    foreach (Behaviour b in cc.gameObject.components.OfType<Behaviour>().ToArray())
                        if (b.awoken) Messages.Send(b, "OnTriggerEnter", trigger);
                }
                cc.inside.Clear();
                cc.inside.UnionWith(now);
            }
        }
    }
}
