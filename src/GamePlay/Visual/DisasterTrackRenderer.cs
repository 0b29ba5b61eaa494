/*
 * Draws a flat path ribbon with GL immediate mode after a camera renders, green up to an invalid
 * point and red after it, ending in an arrow triangle. ApplyPath only stores a path and its
 * indices. OnPostRender, which Unity calls on components of a camera, draws them once and then
 * clears them, so ApplyPath must be called again for every frame that should show the path. Points
 * are drawn by x and y only, at the fixed depth lineZ.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.GamePlay.Visual
{
    public class DisasterTrackRenderer : MonoBehaviour
    {
        [SerializeField]
        private Material mat;
        [SerializeField]
        private float triangleSize = 4f;
        [SerializeField]
        private float thickness = 0.7f;

        [SerializeField]
        private float lineZ = -1f;

        private List<Vector3> _path;
        private int _beginIndex;
        private int _endIndex;
        private int _invalidIndex;

        public bool enableDraw
        {
            get;
            set;
        }
        public void ApplyPath(List<Vector3> path,int beginIndex,int endIndex,int invalidIndex)
        {
            _path = path;
            _beginIndex = beginIndex;
            _endIndex = endIndex;
            _invalidIndex = invalidIndex;
        }

        private void Awake()
        {
            Initialize();
        }

        public void Initialize()
        {
            enableDraw = true;
        }

        private void OnPostRender()
        {
            if( !enableDraw || !enabled || _path == null || mat == null)
            {
                return;
            }
            // Clamps the range to the list; each i from begin to end - 1 draws the segment from
            // point i to point i + 1.
            _beginIndex = Mathf.Max(_beginIndex, 0);
            _endIndex = Mathf.Min(_endIndex, _path.Count - 1);

            if (_beginIndex >= _endIndex)
                return;
            Vector3 p0 = Vector3.one * 10;
            Vector3 p1 = Vector3.one * 10;
            Vector3 p2 = Vector3.one * 10;
            Vector3 dir0 = Vector3.one * 10;
            Vector3 dir1 = Vector3.one * 10;
            Vector3 dir2 = Vector3.one * 10;
            Vector3 normal0 = Vector3.one * 10;
            Vector3 normal1 = Vector3.one * 10;
            Vector3 normal2 = Vector3.one * 10;
            GL.PushMatrix();
            mat.color = Color.green;
            mat.SetPass(0);
            GL.Begin(GL.TRIANGLES);

            for (int i = _beginIndex; i < _endIndex; ++i)
            { 
                p0 = _path[i];
                p1 = _path[i + 1];
                dir0 = p1 - p0;
                normal0 = dir0.normalized;

                // Crossing the direction with world forward gives its perpendicular in the xy
                // plane, which offsets both sides by thickness.
                Vector3 n2 = Vector3.Cross(normal0, Vector3.forward);
                normal1 = n2.normalized;

                // The color switches to red at the segment that ends on the invalid point: with
                // invalidIndex 3, segments 0-1 and 1-2 are green and 2-3 onward red. The reset
                // value 0 never matches a segment, so it leaves the whole path green.
                if( i == _invalidIndex - 1)
                {
                    GL.End();
                    mat.color = Color.red;
                    mat.SetPass(0);
                    GL.Begin(GL.TRIANGLES);
                }

                GL.Vertex3(p0.x + normal1.x * thickness, p0.y + normal1.y * thickness, lineZ);
                GL.Vertex3(p0.x - normal1.x * thickness, p0.y - normal1.y * thickness, lineZ);
                GL.Vertex3(p1.x - normal1.x * thickness, p1.y - normal1.y * thickness, lineZ);
                GL.Vertex3(p0.x + normal1.x * thickness, p0.y + normal1.y * thickness, lineZ);
               
                GL.Vertex3(p1.x - normal1.x * thickness, p1.y - normal1.y * thickness, lineZ);
                GL.Vertex3(p1.x + normal1.x * thickness, p1.y + normal1.y * thickness, lineZ);

                // At each interior point, the z sign of the turn picks the outer side, where a
                // wedge pivoted on p1 fills the gap between this segment's edge and the next
                // one's; a straight joint, with z equal to 0, adds no wedge.
                if( i + 2 <= _endIndex)
                {
                    p2 = _path[i + 2];
                    dir1 = p2 - p1;

                    Vector3 n1 = dir1.normalized;
                    Vector3 p1rNormal = Vector3.Cross(n1,Vector3.forward);
                    normal2 = p1rNormal.normalized;
                    Vector3 crossing0 = Vector3.Cross(normal0,n1);
                    if( crossing0.z < 0)
                    {
                        GL.Vertex3(p1.x - normal1.x * thickness, p1.y - normal1.y * thickness, lineZ);
                        GL.Vertex3(p1.x - normal2.x * thickness, p1.y - normal2.y * thickness, lineZ);
                        GL.Vertex3(p1.x, p1.y, lineZ);
                    }
                    else if( crossing0.z >0)
                    {

                        GL.Vertex3(p1.x + normal1.x * thickness, p1.y + normal1.y * thickness, lineZ);
                        GL.Vertex3(p1.x, p1.y, lineZ);
                        GL.Vertex3(p1.x + normal2.x * thickness, p1.y + normal2.y * thickness, lineZ);
                    }
                }

                // The arrow's base half-width is thickness * triangleSize and its tip lies twice
                // that ahead, so 0.7 and 4 give a base 5.6 wide and a tip 5.6 past the end point.
                if (i + 1 == _endIndex)
                {
                    GL.Vertex3(p1.x + normal1.x * thickness * triangleSize, p1.y + normal1.y * thickness * triangleSize, lineZ);
                    GL.Vertex3(p1.x - normal1.x * thickness * triangleSize, p1.y - normal1.y * thickness * triangleSize, lineZ);
                    GL.Vertex3(p1.x + normal0.x * thickness * triangleSize * 2, p1.y + normal0.y * thickness * triangleSize * 2, lineZ);
                }
            }
            GL.End();
            GL.PopMatrix();
            // Clearing the stored path makes each ApplyPath call show for only one frame.
            _path = null;
            _beginIndex = 0;
            _endIndex = 0;
            _invalidIndex = 0;
        }
    }
}
