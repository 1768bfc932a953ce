// Stand-in for the Unity engine (UnityEngine: 2D colliders, Physics2D, Physics, LayerMask): only the members the game calls. No simulation: a ray hits only the enabled 2D colliders of active objects in the scene, each taken as a unit square around its object.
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

    public partial struct RaycastHit
    {
        public Transform transform => null;
    }

    public static partial class Physics
    {
        // No 3D colliders exist in the game, so a ray meets nothing.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
    }

    public partial struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        // The project's own layer names (its TagManager) are not part of the code: only Unity's built-in layers are known.
        public static int NameToLayer(string layerName) => layerName == null ? -1 : System.Array.IndexOf(builtIn, layerName);
    }
}
