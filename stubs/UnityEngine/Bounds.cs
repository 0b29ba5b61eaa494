// Stand-in for UnityEngine.Bounds (Unity engine): an axis-aligned box given by centre and size.
namespace UnityEngine
{
    /// <summary>An axis-aligned box.</summary>
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        /// <summary>Grows the box to include point.</summary>
        public void Encapsulate(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            lo = new Vector3(System.Math.Min(lo.x, point.x), System.Math.Min(lo.y, point.y), System.Math.Min(lo.z, point.z));
            hi = new Vector3(System.Math.Max(hi.x, point.x), System.Math.Max(hi.y, point.y), System.Math.Max(hi.z, point.z));
            center = (lo + hi) * 0.5f;
            size = hi - lo;
        }

        /// <summary>True when the two boxes overlap or touch.</summary>
        public bool Intersects(Bounds bounds)
        {
            Vector3 a0 = min, a1 = max, b0 = bounds.min, b1 = bounds.max;
            return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
        }
    }
}
