// Stand-in for UnityEngine.Rect (Unity engine): an axis-aligned 2-D rectangle (position and size).
namespace UnityEngine
{
    /// <summary>A rectangle from (x, y) with a width and height.</summary>
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }
        public float xMin { get { return System.Math.Min(x, x + width); } }
        public float xMax { get { return System.Math.Max(x, x + width); } }
        public float yMin { get { return System.Math.Min(y, y + height); } }
        public float yMax { get { return System.Math.Max(y, y + height); } }

        /// <summary>True when point lies inside (right and top edges excluded).</summary>
        public bool Contains(Vector3 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }
    }
}
