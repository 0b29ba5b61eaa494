// Stand-in for UnityEngine rendering types (Unity engine): Shader, Material, Texture2D,
// TextureFormat, Sprite, Font, Mesh, MeshFilter, Renderer, MeshRenderer, SpriteRenderer and GL.
// Nothing is drawn: each keeps the values set on it and reports them back.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader, known only by name.</summary>
    public class Shader : Object
    {
        /// <summary>The highest shader level of detail that renders.</summary>
        public static int globalMaximumLOD = int.MaxValue;

        /// <summary>A shader carrying the given name.</summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    /// <summary>A material: a shader, a render queue and named shader properties.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
        private int _renderQueue = 2000;

        /// <summary>A blank material using the "Standard" shader.</summary>
        public Material()
        {
            shader = Shader.Find("Standard");
        }

        /// <summary>A copy of source: name, shader, render queue and properties.</summary>
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            _renderQueue = source._renderQueue;
            _properties = new Dictionary<string, object>(source._properties);
        }

        public Shader shader { get; set; }
        public int renderQueue { get { return _renderQueue; } set { _renderQueue = value; } }

        /// <summary>The main colour (the "_Color" property), white until set.</summary>
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetFloat(string name, float value) { _properties[name] = value; }
        public void SetInt(string name, int value) { _properties[name] = value; }
        public void SetColor(string name, Color value) { _properties[name] = value; }

        public Color GetColor(string name) { object v; return _properties.TryGetValue(name, out v) && v is Color ? (Color)v : Color.white; }

        /// <summary>Selects a shader pass for immediate drawing; nothing is drawn.</summary>
        public bool SetPass(int pass) { return true; }
    }

    /// <summary>Pixel layouts of a texture.</summary>
    public enum TextureFormat
    {
        RGB24 = 3
    }

    /// <summary>An image, known by name and size, that can read the screen; the screen holds no drawn pixels here.</summary>
    public class Texture2D : Object
    {
        public int width { get; set; }
        public int height { get; set; }

        public Texture2D() { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Copies screen pixels into the texture; nothing is drawn, so it stays black.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }

        /// <summary>The image bytes: width x height black RGB pixels (no real JPEG encoding).</summary>
        public byte[] EncodeToJPG()
        {
            return new byte[width * height * 3];
        }
    }

    /// <summary>An image cut from a texture; rect is its size in pixels.</summary>
    public class Sprite : Object
    {
        public Rect rect { get; set; }
    }

    /// <summary>A font, known by name.</summary>
    public class Font : Object
    {
    }

    /// <summary>Mesh data: vertices, normals, uvs and triangles per sub-mesh.</summary>
    public class Mesh : Object
    {
        private readonly List<int[]> _subMeshes = new List<int[]> { new int[0] };

        public Vector3[] vertices { get; set; }
        public Vector3[] normals { get; set; }
        public Vector2[] uv { get; set; }

        /// <summary>Number of sub-meshes; growing it adds empty ones.</summary>
        public int subMeshCount
        {
            get { return _subMeshes.Count; }
            set
            {
                while (_subMeshes.Count < value) _subMeshes.Add(new int[0]);
                if (value >= 1 && _subMeshes.Count > value) _subMeshes.RemoveRange(value, _subMeshes.Count - value);
            }
        }

        /// <summary>All triangle indices; setting makes one sub-mesh.</summary>
        public int[] triangles
        {
            get { List<int> all = new List<int>(); foreach (int[] t in _subMeshes) all.AddRange(t); return all.ToArray(); }
            set { _subMeshes.Clear(); _subMeshes.Add((int[])value.Clone()); }
        }

        public void SetTriangles(int[] triangles, int submesh) { _subMeshes[submesh] = (int[])triangles.Clone(); }

        /// <summary>Removes all vertex data and triangles.</summary>
        public void Clear()
        {
            vertices = new Vector3[0];
            normals = new Vector3[0];
            uv = new Vector2[0];
            _subMeshes.Clear();
            _subMeshes.Add(new int[0]);
        }
    }

    /// <summary>Holds the mesh a MeshRenderer shows.</summary>
    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    /// <summary>
    /// Draws with materials. Reading material/materials first gives this renderer its own copies of
    /// the shared materials (named "... (Instance)"), as Unity does; later reads return the same copies.
    /// </summary>
    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material[] _materials = new Material[0];
        private int _instancedFor = int.MinValue;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        /// <summary>The material as set, shared with other renderers.</summary>
        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { _materials = new Material[] { value }; _instancedFor = int.MinValue; }
        }

        /// <summary>This renderer's own copies of its materials.</summary>
        public Material[] materials
        {
            get
            {
                // The owner is kept as an instance id so a cloned renderer makes copies of its own.
                if (_instancedFor != GetInstanceID())
                {
                    for (int i = 0; i < _materials.Length; i++)
                    {
                        if (_materials[i] != null)
                            _materials[i] = new Material(_materials[i]) { name = _materials[i].name + " (Instance)" };
                    }
                    _instancedFor = GetInstanceID();
                }
                return (Material[])_materials.Clone();
            }
            set { _materials = value != null ? (Material[])value.Clone() : new Material[0]; _instancedFor = GetInstanceID(); }
        }

        public Material material
        {
            get { Material[] all = materials; return all.Length > 0 ? all[0] : null; }
            set
            {
                if (_materials.Length == 0) _materials = new Material[1];
                _materials[0] = value;
            }
        }
    }

    /// <summary>Draws a mesh from the MeshFilter beside it.</summary>
    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Draws a sprite tinted by color.</summary>
    public class SpriteRenderer : Renderer
    {
        private Color _color = Color.white;

        public Color color { get { return _color; } set { _color = value; } }
    }

    /// <summary>Immediate-mode drawing; the vertices of the current batch are kept.</summary>
    public static class GL
    {
        public const int TRIANGLES = 4;

        /// <summary>The vertices given since the last Begin.</summary>
        public static readonly List<Vector3> Vertices = new List<Vector3>();

        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void Begin(int mode) { Vertices.Clear(); }
        public static void Vertex3(float x, float y, float z) { Vertices.Add(new Vector3(x, y, z)); }
        public static void End() { }
    }
}
