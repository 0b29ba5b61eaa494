/*
 * Builds a ribbon mesh with an arrowhead along a stored list of points that lie around a sphere
 * center, and colors it with one or two materials. Callers fill the list through InsertTrackPath
 * and the other list methods, set the index properties, and call ApplyPath to rebuild the mesh.
 * Initialize must run first, because Reset and ApplyPath use the renderer and mesh it creates.
 * ApplyPath reads the begin and invalid indices from the stored properties, not from its
 * arguments, and splits the triangles into a valid and an invalid submesh at the invalid index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.GamePlay.Visual
{
    public class DisasterTrackLine : MonoBehaviour
    {
        MeshRenderer _renderer;
        MeshFilter _filter;
        Mesh _mesh;
        Material _mat0;
        Material _mat1;
        /// <summary>
        /// Full ribbon width; ApplyPath offsets each side of the path by half of it.
        /// </summary>
        private float _thickNess = 10f;
        /// <summary>
        /// Scales the arrowhead: its base spans _thickNess * _arrowt, so values of 10 and 1.5 give
        /// a base 15 wide.
        /// </summary>
        private float _arrowt = 1.5f;

        private List<Vector3> _path = new List<Vector3>(1000);
        private int _trackBeginIndex = -1;
        private int _index = -1;
        private int _invalidIndex = -1;
        private float _maxPathLen = 0;
        private float _pathLen;

        /// <summary>
        /// Returns the live list, not a copy, so changes the caller makes alter the path that
        /// ApplyPath reads.
        /// </summary>
        public List<Vector3> GetTrackPath()
        {
            return _path;
        }

        public  void InsertTrackPath(Vector3 point)
        {
            _path.Add(point);
        }

        public void RemoveTrackPathRange(int index,int count)
        {
            _path.RemoveRange(index, count);
        }

        public void ClearTrackPath()
        {
              _path.Clear();
        }

        public int TrackBeginIndex
        {
            set
            {
                _trackBeginIndex = value;
            }

            get
            {
                return _trackBeginIndex;
            }
        }

        /// <summary>
        /// _index, _maxPathLen and _pathLen are only stored and reset in this class; ApplyPath
        /// reads none of TrackIndex, TrackMaxPathLen or TrackPathLen.
        /// </summary>
        public int TrackIndex
        {
            set
            {
                _index = value;
            }

            get
            {
                return _index;
            }
        }

        public int TrackInvalidIndex
        {
            set
            {
                _invalidIndex = value;
            }

            get
            {
                return _invalidIndex;
            }
        }
        public float TrackMaxPathLen
        {
            set
            {
                _maxPathLen = value;
            }
            get
            {
                return _maxPathLen;
            }
        }
        public float TrackPathLen
        {
            set
            {
                _pathLen = value;
            }
            get
            {
                return _pathLen;
            }
        }

        public void Initialize(Material matValid, Material matInvalid,float thickNess)
        {
            _renderer = gameObject.AddComponent<MeshRenderer>();
            _filter = gameObject.AddComponent<MeshFilter>();
            _mesh = new Mesh();
            _filter.mesh = _mesh;
            _mat0 = matValid;
            _mat1 = matInvalid;
            _thickNess = thickNess;
            _arrowt = 1.5f;
            
            
            // Replaces the list, so a list obtained earlier from GetTrackPath is no longer the one
            // drawn.
            _path = new List<Vector3>(1000);
            Reset();
        }

        public void Reset()     
        {
            _mesh.Clear();
            _path.Clear();
            _trackBeginIndex = -1;
            _index = -1;
            _invalidIndex = -1;
            _maxPathLen = 0;
            _pathLen = 0;
            _renderer.materials = new Material[] { };
        }
        public void ApplyPath(Vector3 center,int beginIndex,int endIndex,int invalidIndex)
        {
            _mesh.Clear();
            // The beginIndex and invalidIndex arguments are overwritten here by TrackBeginIndex
            // and TrackInvalidIndex, so only center and endIndex come from the caller.
            beginIndex = TrackBeginIndex;
            invalidIndex = TrackInvalidIndex;
            if (_path == null)
                return;
            if (beginIndex >= endIndex)
                return;
            if (beginIndex >= _path.Count || endIndex >= _path.Count)
                return;
            // With beginIndex 0 and endIndex 5, length is 4, so the loop makes segments 0-1, 1-2
            // and 2-3 and puts the arrowhead at point 3; at least three points from begin up to
            // end are needed.
            int length = endIndex - beginIndex - 1;

            if (length < 2)
                return;
            float thickNess = _thickNess * 0.5f;
            Vector3 p0 = Vector3.one;
            Vector3 p1 = Vector3.one;
            Vector3 normalOfRect = Vector3.up;
            Vector3 normal0;
            Vector3 normal1 = Vector3.zero;
          
            Vector3 p1_0 = Vector3.zero;
            Vector3 p1_1 = Vector3.zero;
            Vector3 lastNormalOfRect = Vector3.one;
            Vector3 dir0 = Vector3.one;
            Vector3 dir1 = Vector3.one;

            int pointNum = endIndex - beginIndex;
            int rectNum = endIndex - beginIndex - 1;

            // Buffers are sized from pointNum: with begin 0 and end 5 that is 23 vertex slots and
            // 57 triangle indices, of which the loop writes 15 vertices and 33 indices; unwritten
            // indices stay 0.
            int vertexNum = pointNum * 4;
            Vector3[] vertices = new Vector3[vertexNum + 3];
            Vector3[] normals = new Vector3[vertexNum + 3];
            Vector2[] uvs = new Vector2[vertexNum + 3];

            int[] triangles = new int[pointNum * 6 + rectNum * 6 + 3];

            float rate = 1f / (length) - 1;
            int triangleIndex = 0;
            for (int i = 0; i < length - 1; ++i)
            {
                p0 = _path[i + beginIndex];
                p1 = _path[i + 1 + beginIndex];

                // Normal vector
                Vector3 fromCenterToP0 = p0 - center;
                normal0 = fromCenterToP0.normalized;
                normal1 = (p1 - center).normalized;

                // The cross product of the two center-to-point vectors is perpendicular to the
                // plane through the center and both points, so offsetting along it widens the
                // ribbon sideways across the path.
                normalOfRect = Vector3.Cross(p1 - center, p0 - center);
                normalOfRect = normalOfRect.normalized;

                p1_0 = p0 - normalOfRect * thickNess;
                p1_1 = p0 + normalOfRect * thickNess;

                Vector3 p2_0 = p1 + normalOfRect * thickNess;
                Vector3 p2_1 = p1 - normalOfRect * thickNess;

                // Each segment owns four vertices at i*4: start minus offset, start plus offset,
                // end plus offset and end minus offset, drawn as triangles (0,1,2) and (0,2,3).
                vertices[i * 4] = p1_0;
                vertices[i * 4 + 1] = p1_1;
                vertices[i * 4 + 2] = p2_0;
                vertices[i * 4 + 3] = p2_1;

                normals[i * 4] = normal0;
                normals[i * 4 + 1] = normal0;
                normals[i * 4 + 2] = normal1;
                normals[i * 4 + 3] = normal1;

                uvs[i * 4] = new Vector2(i * rate, 0);
                uvs[i * 4 + 1] = new Vector2(i * rate, 1);
                uvs[i * 4 + 2] = new Vector2((i + 1) * rate, 1);
                uvs[i * 4 + 3] = new Vector2((i + 1) * rate, 0);

                triangles[triangleIndex] = i * 4;
                triangles[triangleIndex + 1] = i * 4 + 1;
                triangles[triangleIndex + 2] = i * 4 + 2;

                triangles[triangleIndex + 3] = i * 4;
                triangles[triangleIndex + 4] = i * 4 + 2;
                triangles[triangleIndex + 5] = i * 4 + 3;

                triangleIndex += 6;

                // From the second segment on, two more triangles close the gap at the joint
                // between the previous segment's end pair (4(i-1)+2 and +3) and this segment's
                // start pair (4i and 4i+1, written as 4(i-1)+4 and +5).
                if (i > 0)
                {
                    Vector3 nCross = Vector3.Cross(normalOfRect, lastNormalOfRect);
                    // The sign of this dot product tells which way the ribbon turns about the
                    // outward normal at p0, and picks the vertex order of the gap triangles for
                    // that turn.
                    float angle = Vector3.Dot(nCross.normalized, normal0);
                    if (angle < 0)
                    {
                        triangles[triangleIndex] = 4 * (i - 1) + 4;
                        triangles[triangleIndex + 1] = 4 * (i - 1) + 2;
                        triangles[triangleIndex + 2] = 4 * (i - 1) + 5;

                        triangles[triangleIndex + 3] = 4 * (i - 1) + 4;
                        triangles[triangleIndex + 4] = 4 * (i - 1) + 5;
                        triangles[triangleIndex + 5] = 4 * (i - 1) + 3;
                    }
                    else
                    {
                        triangles[triangleIndex] = 4 * (i - 1) + 3;
                        triangles[triangleIndex + 1] = 4 * (i - 1) + 5;
                        triangles[triangleIndex + 2] = 4 * (i - 1) + 2;

                        triangles[triangleIndex + 3] = 4 * (i - 1) + 3;
                        triangles[triangleIndex + 4] = 4 * (i - 1) + 2;
                        triangles[triangleIndex + 5] = 4 * (i - 1) + 4;
                    }
                    triangleIndex += 6;
                }
                lastNormalOfRect = normalOfRect;

                // After the last segment, an arrowhead is added at its end point in the next free
                // vertex slots.
                if (i == length - 2)
                {
                    p1_0 = p1 - normalOfRect * thickNess * _arrowt;
                    p1_1 = p1 + normalOfRect * thickNess * _arrowt;

                    float bottom_length = _thickNess * _arrowt;

                    Vector3 dir = (p1 - center);
                    // The tip is placed on the sphere through p1 at chord distance bottom_length,
                    // since a chord c on a sphere of radius r spans the angle 2*asin(c / (2r));
                    // Asin needs |p1 - center| to be at least bottom_length / 2.
                    float rad = Mathf.Asin(bottom_length * 0.5f / dir.magnitude);
                    float angle = 2 * rad;
                    // Rotating about -normalOfRect moves the point onward along the great circle
                    // of the last segment, away from the previous point.
                    Vector3 point = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, -normalOfRect) * dir;

                    Vector3 p2 = point + center;

                    vertices[(i + 1) * 4] = p1_0;
                    vertices[(i + 1) * 4 + 1] = p1_1;
                    vertices[(i + 1) * 4 + 2] = p2;

                    normals[(i + 1) * 4] = normal1;
                    normals[(i + 1) * 4 + 1] = normal1;
                    normals[(i + 1) * 4 + 2] = point.normalized;

                    uvs[(i + 1) * 4] = new Vector2(0, 0);
                    uvs[(i + 1) * 4 + 1] = new Vector2(0, 1);
                    uvs[(i + 1) * 4 + 2] = new Vector2(1, 0.5f);

                    triangles[triangleIndex] = (i + 1) * 4;
                    triangles[triangleIndex + 1] = (i + 1) * 4 + 1;
                    triangles[triangleIndex + 2] = (i + 1) * 4 + 2;
                }

            }

            // An invalid index outside [0, endIndex) gives the whole track the valid material; an
            // index equal to beginIndex makes all of it invalid.
            if (invalidIndex >= endIndex || invalidIndex < 0)
            {
                _mesh.vertices = vertices;
                _mesh.normals = normals;
                _mesh.triangles = triangles;
                _mesh.uv = uvs;
                _renderer.materials = new Material[] { _mat0 };
            }
            else if (invalidIndex == beginIndex)
            {
                _mesh.vertices = vertices;
                _mesh.normals = normals;
                _mesh.triangles = triangles;
                _mesh.uv = uvs;
                _renderer.materials = new Material[] { _mat1 };
            }
            else
            {
                int index1 = invalidIndex - beginIndex;
                // Triangle indices are stored as quad 0, then each later segment's quad followed
                // by its joint, so the first k segments take k*6 + (k-1)*6 indices. With
                // invalidIndex two past begin, the first 18 indices stay valid and the rest,
                // arrowhead included, use the invalid material.
                int indexArray1 = Mathf.Max(0,index1 ) * 6 + Mathf.Max(0,index1 - 1) * 6;
             
                _mesh.vertices = vertices;
                _mesh.normals = normals;
                _mesh.uv = uvs;

                int[] tri1 = new int[indexArray1];
                int[] tri2 = new int[triangles.Length - indexArray1];

                System.Array.ConstrainedCopy(triangles, 0, tri1, 0, indexArray1);
                System.Array.ConstrainedCopy(triangles, indexArray1, tri2, 0, triangles.Length - indexArray1);
                
                _mesh.subMeshCount = 2;
                _mesh.SetTriangles(tri1, 0);
                _mesh.SetTriangles(tri2, 1);

                _renderer.materials = new Material[] { _mat0,_mat1 };
            }
        }
    }
}
