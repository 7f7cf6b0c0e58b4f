// Stand-in for Unity's 3D physics queries: Collider/BoxCollider (enabled, bounds), RaycastHit and
// Physics.Raycast against the boxes of the active, enabled colliders of the loaded scenes and their layers.
// No simulation.
using System.Linq;

namespace UnityEngine
{
    public partial class Collider : Component
    {
        bool enabledField = true;

        public bool enabled { get => enabledField; set => enabledField = value; }

        // The collider's box in its transform's local space (a point for a bare Collider).
        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.zero;

        public Bounds bounds => Bounds.AroundLocalBox(transform, new Bounds(LocalCenter, LocalSize));

        // Distance along the (normalised) world ray to where it enters the box. As in Unity, a ray
        // that starts inside the collider does not hit it.
        internal bool RayEntry(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 o = transform.InverseTransformPoint(ray.origin) - LocalCenter;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - LocalCenter - o;
            Vector3 half = LocalSize * 0.5f;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            if (!Collider2D.Slab(o.x, d.x, half.x, ref tmin, ref tmax)
                || !Collider2D.Slab(o.y, d.y, half.y, ref tmin, ref tmax)
                || !Collider2D.Slab(o.z, d.z, half.z, ref tmin, ref tmax)) return false;
            if (tmax < tmin || tmin <= 0f) return false;
            distance = tmin;
            return true;
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    public partial struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static partial class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (Collider c in Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                if (!c.RayEntry(ray, out float d) || d > maxDistance || d >= best) continue;
                best = d;
                hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d };
            }
            return hitInfo.collider != null;
        }
    }
}
