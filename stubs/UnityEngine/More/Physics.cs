// Stand-in for the Unity engine (UnityEngine: 2D and box colliders, Physics2D, Physics, LayerMask): only the members the game calls. No simulation: a ray hits only the enabled colliders of active objects in the scene, each taken as a unit square (2D) or cube (3D) around its object.
namespace UnityEngine
{
    public partial class Collider2D : Behaviour
    {
        internal bool Contains(Vector2 p)
        {
            Vector3 c = transform.position;
            return System.Math.Abs(p.x - c.x) <= 0.5f && System.Math.Abs(p.y - c.y) <= 0.5f;
        }
    }

    public partial class BoxCollider2D : Collider2D { }

    public partial class PolygonCollider2D : Collider2D { }

    public partial struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static partial class Physics2D
    {
        const int Steps = 100;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            float len = direction.magnitude;
            return Cast(origin, len > 0f ? origin + direction * (distance / len) : origin, layerMask);
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end) => Cast(start, end, ~(1 << 2));

        // The first collider met along the segment; where several hold a point, the one whose centre is nearest.
        static RaycastHit2D Cast(Vector2 a, Vector2 b, int layerMask)
        {
            var colliders = Object.FindObjectsOfType<Collider2D>();
            int steps = a == b ? 0 : Steps;
            for (int i = 0; i <= steps; i++)
            {
                Vector2 p = steps == 0 ? a : Vector2.Lerp(a, b, (float)i / steps);
                Collider2D best = null;
                float bestD = float.MaxValue;
                foreach (var c in colliders)
                {
                    if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.Contains(p)) continue;
                    float d = ((Vector2)c.transform.position - p).sqrMagnitude;
                    if (d < bestD) { bestD = d; best = c; }
                }
                if (best != null) return new RaycastHit2D { collider = best };
            }
            return default;
        }
    }

    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public partial class BoxCollider : Collider { }

    public partial struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static partial class Physics
    {
        // A ray meets the enabled 3D colliders of active objects, each a unit cube around its object: the first met along the ray.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            var colliders = Object.FindObjectsOfType<Collider>();
            for (int i = 0; i <= 4 * maxDistance; i++)
            {
                Vector3 p = ray.origin + ray.direction * (i * 0.25f);
                float bestD = float.MaxValue;
                foreach (var c in colliders)
                {
                    Vector3 d = c.transform.position - p;
                    if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || System.Math.Abs(d.x) > 0.5f || System.Math.Abs(d.y) > 0.5f || System.Math.Abs(d.z) > 0.5f) continue;
                    if (d.sqrMagnitude < bestD) { bestD = d.sqrMagnitude; hitInfo.collider = c; }
                }
                if (hitInfo.collider != null) return true;
            }
            return false;
        }
    }

    public partial struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        // The project's own layer names (its TagManager) are not part of the code: only Unity's built-in layers are known.
        public static int NameToLayer(string layerName) => layerName == null ? -1 : System.Array.IndexOf(builtIn, layerName);
    }
}
