// Stand-in for UnityEngine.UI.BaseMeshEffect, Shadow and VertexHelper (Unity engine): effects that
// change a graphic's vertices, and the vertex stream they work on.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Holds a graphic's vertices as a stream of triangles.</summary>
    public class VertexHelper
    {
        private readonly List<UIVertex> _stream = new List<UIVertex>();

        public int currentVertCount
        {
            get { return _stream.Count; }
        }

        /// <summary>Copies the triangle stream into verts.</summary>
        public void GetUIVertexStream(List<UIVertex> verts)
        {
            verts.Clear();
            verts.AddRange(_stream);
        }

        /// <summary>Replaces the triangle stream with verts.</summary>
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            _stream.Clear();
            _stream.AddRange(verts);
        }
    }

    /// <summary>Base of the effects that modify the mesh of the graphic on the same object.</summary>
    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic
        {
            get { return GetComponent<Graphic>(); }
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>A drop shadow under a graphic; the stand-in draws nothing, so the mesh is left as it is.</summary>
    public class Shadow : BaseMeshEffect
    {
        public override void ModifyMesh(VertexHelper vh)
        {
        }
    }
}
