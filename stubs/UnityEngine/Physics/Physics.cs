// Stand-in for the Unity engine's Physics and RaycastHit, written from the callers: ray casts and sphere
// overlaps against the colliders, a layer collision matrix, and the physics step the player loop runs
// (integration, push-out of dynamic bodies from solid colliders, trigger messages).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider ? collider.transform : null;
        public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4, AllLayers = -1;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public static bool raycastsHitTriggers = true;
        static readonly int[] _ignore = new int[32];
        static Dictionary<(int, int), (Collider, Collider)> _pairs = new();

        public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
        {
            if (ignore) { _ignore[a] |= 1 << b; _ignore[b] |= 1 << a; }
            else { _ignore[a] &= ~(1 << b); _ignore[b] &= ~(1 << a); }
        }
        public static bool GetIgnoreLayerCollision(int a, int b) => (_ignore[a] & (1 << b)) != 0;

        public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray, out _, distance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hit = default;
            var d = ray.direction.normalized;
            hit.distance = distance;
            foreach (var c in Object.Live<Collider>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && (raycastsHitTriggers || !c.isTrigger)
                    && c.Ray(ray.origin, d, out float t, out var n) && t <= hit.distance)
                    hit = new RaycastHit { point = ray.origin + d * t, normal = n, distance = t, collider = c };
            if (!hit.collider) hit = default;
            return hit.collider;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
            Object.Live<Collider>().Where(c =>
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) return false;
                var b = c.World();
                var p = b.c;
                for (int i = 0; i < 3; i++) p += b.a[i] * Mathf.Clamp(Vector3.Dot(position - b.c, b.a[i]), -b.h[i], b.h[i]);
                return (p - position).sqrMagnitude <= radius * radius;
            }).ToArray();

        // Separating-axis test over both boxes' face axes; depth and direction push a out of b.
        static bool Overlap(Obb a, Obb b, out float depth, out Vector3 push, Rigidbody frozen = null)
        {
            depth = float.PositiveInfinity;
            push = Vector3.zero;
            var d = a.c - b.c;
            for (int k = 0; k < 6; k++)
            {
                var l = k < 3 ? a.a[k] : b.a[k - 3];
                float ra = 0, rb = 0, dist = Vector3.Dot(d, l);
                for (int i = 0; i < 3; i++) { ra += Mathf.Abs(Vector3.Dot(a.a[i], l)) * a.h[i]; rb += Mathf.Abs(Vector3.Dot(b.a[i], l)) * b.h[i]; }
                float o = ra + rb - Mathf.Abs(dist);
                if (o <= 0) return false;
                if (frozen)
                {
                    var f = l;
                    for (int i = 0; i < 3; i++) if (frozen.Frozen(i)) f[i] = 0;
                    if (f.sqrMagnitude < 0.25f) continue;
                }
                if (o < depth) { depth = o; push = dist < 0 ? -l : l; }
            }
            return true;
        }

        static bool Collides(Collider a, Collider b) =>
            (_ignore[a.gameObject.layer] & (1 << b.gameObject.layer)) == 0;

        static bool Under(Transform t, Transform root)
        {
            for (; t; t = t.parent) if (t == root) return true;
            return false;
        }

        internal static void Simulate(float dt)
        {
            foreach (var rb in Object.Live<Rigidbody>().ToList())
                if (!rb.isKinematic) rb.Integrate(dt); else rb.ClearForces();

            var cols = Object.Live<Collider>().Where(c => c.enabled).ToList();
            var rbs = cols.Select(c => c.attachedRigidbody).ToList();
            foreach (var body in rbs.Distinct())
            {
                if (!body || body.isKinematic) continue;
                var bt = body.transform;
                for (int i = 0; i < cols.Count; i++)
                {
                    if (rbs[i] != body || cols[i].isTrigger) continue;
                    for (int j = 0; j < cols.Count; j++)
                    {
                        var o = cols[j];
                        if (o.isTrigger || rbs[j] == body || Under(o.transform, bt) || Under(bt, o.transform) || !Collides(cols[i], o)) continue;
                        if (!Overlap(cols[i].World(), o.World(), out float depth, out var n, body) || float.IsInfinity(depth)) continue;
                        if (rbs[j] && !rbs[j].isKinematic) depth *= 0.5f;
                        var move = n * depth;
                        for (int k = 0; k < 3; k++) if (body.Frozen(k)) move[k] = 0;
                        bt.position += move;
                        float into = Vector3.Dot(body.velocity, n);
                        if (into < 0) body.velocity -= n * into;
                    }
                }
            }

            var boxes = cols.Select(c => c.World()).ToList();
            var now = new Dictionary<(int, int), (Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    if ((a.isTrigger || b.isTrigger) && rbs[i] != rbs[j] && Collides(a, b)
                        && boxes[i].bounds.Intersects(boxes[j].bounds) && Overlap(boxes[i], boxes[j], out _, out _))
                    {
                        int x = a.GetInstanceID(), y = b.GetInstanceID();
                        now[x < y ? (x, y) : (y, x)] = (a, b);
                    }
                }
            var old = _pairs;
            _pairs = now;
            foreach (var p in now)
                Send(old.ContainsKey(p.Key) ? "OnTriggerStay" : "OnTriggerEnter", p.Value);
            foreach (var p in old)
                if (!now.ContainsKey(p.Key)) Send("OnTriggerExit", p.Value);
        }

        static void Send(string msg, (Collider a, Collider b) p)
        {
            if (p.a && p.a.gameObject.activeInHierarchy) p.a.gameObject.SendMessage(msg, p.b, SendMessageOptions.DontRequireReceiver);
            if (p.b && p.b.gameObject.activeInHierarchy) p.b.gameObject.SendMessage(msg, p.a, SendMessageOptions.DontRequireReceiver);
        }

        internal static void ResetStatics()
        {
            gravity = new Vector3(0, -9.81f, 0);
            raycastsHitTriggers = true;
            System.Array.Clear(_ignore);
            _pairs = new();
        }
    }
}
