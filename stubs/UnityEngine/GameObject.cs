// Stand-in for UnityEngine.GameObject (Unity engine): an object in the world holding a Transform and
// components, with its active flag, tag and layer; adding and activating components runs their
// Awake/OnEnable like Unity's player does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An object in the world: a Transform plus components.</summary>
    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> _live = new List<GameObject>();
        internal static bool _creatingTemplate;

        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _template;
        internal bool _dontDestroyOnLoad;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _template = _creatingTemplate;
            if (!_template) _live.Add(this);
            _transform = new Transform();
            Attach(_transform);
            foreach (Type t in components) AddComponent(t);
        }

        /// <summary>Every not-destroyed object of the world (prefab assets excluded), in creation order.</summary>
        internal static IEnumerable<GameObject> AllLive { get { return _live.ToArray(); } }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return _activeSelf && ((object)_transform._parent == null || _transform._parent._gameObject.activeInHierarchy); }
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Adds a component; on an active live object its Awake and OnEnable run at once.</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform) || componentType == _transform.GetType()) return _transform;
            if (componentType == typeof(RectTransform)) { UseRectTransform(); return _transform; }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !_template)
            {
                Engine.Register(mb);
                if (activeInHierarchy) mb.Wake();
            }
            return c;
        }

        /// <summary>Turns a freshly copied object into a live one (Instantiate).</summary>
        internal void MakeLive()
        {
            _template = false;
            _live.Add(this);
            foreach (Component c in _components) if (c is MonoBehaviour) Engine.Register((MonoBehaviour)c);
        }

        private void Attach(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
        }

        /// <summary>Swaps the plain Transform for a RectTransform that keeps its place and values.</summary>
        internal void UseRectTransform()
        {
            Transform old = _transform;
            if (old is RectTransform) return;
            RectTransform rt = new RectTransform();
            rt._gameObject = this;
            rt._parent = old._parent;
            rt._children = old._children;
            rt._localPosition = old._localPosition;
            rt._localRotation = old._localRotation;
            rt._localScale = old._localScale;
            foreach (Transform child in rt._children) child._parent = rt;
            if ((object)rt._parent != null) rt._parent._children[rt._parent._children.IndexOf(old)] = rt;
            _components[0] = rt;
            _transform = rt;
            old._destroyed = true;
        }

        public T GetComponent<T>() { return Component.Pick<T>(this); }

        public T[] GetComponents<T>() { return _components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray(); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return _transform.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _transform.GetComponentsInChildren<T>(includeInactive); }

        /// <summary>Activates or deactivates the object; its subtree gets Awake/OnEnable or OnDisable.</summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool before = activeInHierarchy;
            _activeSelf = value;
            bool after = activeInHierarchy;
            if (before != after) ActiveChanged(after);
        }

        /// <summary>Runs the activation or deactivation messages over this subtree.</summary>
        internal void ActiveChanged(bool active)
        {
            if (_template) return;
            foreach (Component c in _components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb._destroyed) continue;
                if (active) { if (activeInHierarchy) mb.Wake(); }
                else mb.Sleep();
            }
            foreach (Transform child in _transform._children.ToArray())
                if (child._gameObject._activeSelf && child._gameObject.activeInHierarchy == active) child._gameObject.ActiveChanged(active);
        }

        /// <summary>The first active object with this name, or at the end of this path ("a/b/c").</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in _live)
            {
                if (go._destroyed || !go.activeInHierarchy) continue;
                Transform t = go._transform;
                int i = parts.Length - 1;
                while (i >= 0 && (object)t != null && t._gameObject.name == parts[i]) { t = t._parent; i--; }
                if (i < 0 && (!name.StartsWith("/") || (object)t == null)) return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return _live.FindAll(go => !go._destroyed && go.activeInHierarchy && go.tag == tag).ToArray();
        }

        /// <summary>Destroys this object, its children and their components, with OnDisable/OnDestroy.</summary>
        internal void DestroyTree()
        {
            if (_destroyed) return;
            if (activeInHierarchy) ActiveChanged(false);
            foreach (Transform child in _transform._children.ToArray()) child._gameObject.DestroyTree();
            foreach (Component c in _components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb._awoken && !mb._destroyed) mb.Send("OnDestroy");
                c._destroyed = true;
            }
            if ((object)_transform._parent != null) _transform._parent._children.Remove(_transform);
            _transform._parent = null;
            _destroyed = true;
            _live.Remove(this);
        }

        /// <summary>Removes one component, with its OnDisable/OnDestroy.</summary>
        internal void RemoveComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.Sleep();
                if (mb._awoken) mb.Send("OnDestroy");
            }
            c._destroyed = true;
            _components.Remove(c);
        }

        /// <summary>Marks every live object destroyed without messages (Engine.Reset).</summary>
        internal static void DropAll()
        {
            foreach (GameObject go in _live)
            {
                go._destroyed = true;
                foreach (Component c in go._components) c._destroyed = true;
            }
            _live.Clear();
        }
    }
}
