// Stand-in for the Unity engine's Matrix4x4, Bounds, Ray, Random and LayerMask.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 c0 = q * new Vector3(s.x, 0, 0), c1 = q * new Vector3(0, s.y, 0), c2 = q * new Vector3(0, 0, s.z);
            return new Matrix4x4
            {
                m00 = c0.x, m10 = c0.y, m20 = c0.z, m01 = c1.x, m11 = c1.y, m21 = c1.z,
                m02 = c2.x, m12 = c2.y, m22 = c2.z, m03 = pos.x, m13 = pos.y, m23 = pos.z, m33 = 1
            };
        }
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Contains(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
        }
        public bool Intersects(Bounds o)
        {
            Vector3 a = min, b = max, c = o.min, d = o.max;
            return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
        }
        public override string ToString() => "Center: " + center + ", Extents: " + extents;
    }

    public struct Ray
    {
        Vector3 _origin, _direction;
        public Ray(Vector3 origin, Vector3 direction) { _origin = origin; _direction = direction.normalized; }
        public Vector3 origin { get => _origin; set => _origin = value; }
        public Vector3 direction { get => _direction; set => _direction = value.normalized; }
        public Vector3 GetPoint(float distance) => _origin + _direction * distance;
        public override string ToString() => "Origin: " + _origin + ", Dir: " + _direction;
    }

    public static class Random
    {
        /// <summary>
        /// This stub seeds with 0 when loaded, so every run gives the same sequence, unlike Unity,
        /// which picks an arbitrary seed at startup.
        /// </summary>
        static System.Random _rng = new System.Random(0);
        static int _seed;
        public static int seed { get => _seed; set { _seed = value; _rng = new System.Random(value); } }
        /// <summary>
        /// Values come from [0, 1), so 1 is never returned, unlike Unity's value, whose range
        /// includes 1.
        /// </summary>
        public static float value => (float)_rng.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => min < max ? _rng.Next(min, max) : min;
    }

    public struct LayerMask
    {
        int _mask;
        public int value { get => _mask; set => _mask = value; }
        public static implicit operator int(LayerMask m) => m._mask;
        public static implicit operator LayerMask(int i) => new LayerMask { _mask = i };
    }
}
