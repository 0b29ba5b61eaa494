// Stand-in for UnityEngine.Object (Unity engine): base of every engine object. A destroyed object
// compares equal to null and is false as a bool; Instantiate clones whole hierarchies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>Base of every engine object: name, instance id, destruction and cloning.</summary>
    public class Object
    {
        private static int _nextId;
        private int _id = ++_nextId;
        private string _name = "";
        internal bool _destroyed;

        public string name
        {
            get { Component c = this as Component; return c != null && (object)c._gameObject != null ? c._gameObject.name : _name; }
            set { Component c = this as Component; if (c != null && (object)c._gameObject != null) c._gameObject.name = value; else _name = value; }
        }

        public int GetInstanceID() { return _id; }

        internal static bool IsNull(Object o) { return (object)o == null || o._destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public override bool Equals(object other) { return other == null ? IsNull(this) : ReferenceEquals(this, other); }

        public override int GetHashCode() { return _id; }

        public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        /// <summary>Destroys the object once t seconds of game time have passed, at a frame's end.</summary>
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, Time.time + t); }

        /// <summary>Destroys the object at once (children and components included).</summary>
        public static void DestroyImmediate(Object obj)
        {
            // There is no asset check here, so any object is destroyed; Unity refuses to
            // DestroyImmediate an asset unless allowDestroyingAssets is passed as true, and this
            // stub has no such overload.
            if (IsNull(obj)) return;
            if (obj is Transform) { Debug.LogError("Can't destroy a Transform component; destroy its GameObject instead."); return; }
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null) go.DestroyTree();
            else if (c != null && (object)c._gameObject != null) c._gameObject.RemoveComponent(c);
            else obj._destroyed = true;
        }

        /// <summary>Keeps a root object (or a component's object) alive across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?._gameObject;
            // Any GameObject gets the flag here, a child as well; Unity keeps only root objects,
            // or components on them, and warns when it is given a child.
            if (go != null) go._dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>Every component of type T on the active live objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are gathered, so asking for GameObject or any other non-component
            // type gives an empty array here, while Unity's FindObjectsOfType<GameObject> returns
            // the active GameObjects.
            List<T> found = new List<T>();
            foreach (GameObject go in GameObject.AllLive)
                if (go.activeInHierarchy)
                    foreach (Component c in go._components)
                        if (c is T) found.Add((T)(Object)c);
            return found.ToArray();
        }

        /// <summary>Clones an object; a GameObject or Component brings its whole hierarchy along.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, (Transform)null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, true, position, rotation);
        }

        /// <summary>A shallow copy with a fresh instance id, for assets.</summary>
        internal Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy._id = ++_nextId;
            copy._name = _name + "(Clone)";
            return copy;
        }
    }

    /// <summary>
    /// Instantiate's copying: every GameObject and component of the hierarchy, with the fields Unity
    /// would serialize (public or [SerializeField]; every field of engine stand-in types), lists and
    /// arrays and [Serializable] classes copied deep, and references into the original hierarchy
    /// pointed at the copy's counterparts.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool usePose, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?._gameObject;
            // A null original reaches CloneAsset here and throws NullReferenceException, while
            // Unity's Instantiate throws ArgumentException for a null original.
            if (source == null) return original.CloneAsset();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> made = new List<GameObject>();
            GameObject._creatingTemplate = true;
            try { CopyTree(source, map, made); }
            finally { GameObject._creatingTemplate = false; }
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Behaviour b = pair.Key as Behaviour;
                if (b != null) ((Behaviour)pair.Value).enabled = b.enabled;
                if (!(pair.Key is GameObject) && pair.Key.GetType() != typeof(Transform)) CopyFields(pair.Key, pair.Value, map, 0);
            }
            foreach (GameObject go in made) go.MakeLive();
            GameObject copy = made[0];
            Transform root = copy._transform;
            if ((object)source._transform._parent != null && (object)parent == null && !usePose)
            {
                root._localPosition = source._transform.position;
                root._localRotation = source._transform.rotation;
            }
            if ((object)parent != null) root.SetParent(parent, false);
            if (usePose) { root.position = position; root.rotation = rotation; }
            copy.name = source.name + "(Clone)";
            if (copy.activeInHierarchy) copy.ActiveChanged(true);
            return original is GameObject ? copy : map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<GameObject> made)
        {
            GameObject copy = new GameObject(source.name);
            made.Add(copy);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy._activeSelf = source._activeSelf;
            Transform st = source._transform;
            if (st is RectTransform) copy.UseRectTransform();
            Transform ct = copy._transform;
            ct._localPosition = st._localPosition;
            ct._localRotation = st._localRotation;
            ct._localScale = st._localScale;
            map[source] = copy;
            foreach (Component c in source._components) map[c] = (object)c == st ? ct : copy.AddComponent(c.GetType());
            foreach (Transform child in st._children)
            {
                Transform cc = CopyTree(child._gameObject, map, made)._transform;
                cc._parent = ct;
                ct._children.Add(cc);
            }
            return copy;
        }

        /// <summary>Copies the serialized fields of source into target (same type).</summary>
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = source.GetType(); t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!engine && !(f.IsPublic && !f.IsInitOnly) && !f.IsDefined(typeof(SerializeField), true)) continue;
                    object value;
                    if (TryCopy(f.GetValue(source), map, depth, out value)) f.SetValue(target, value);
                }
            }
        }

        /// <summary>The copy of a field value; false for values Unity would not serialize (left as the clone made them).</summary>
        private static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            // Every value type is copied here, while Unity serializes only primitives, enums, its
            // own structs and [Serializable] structs, so Unity does not copy a field of any other
            // struct type.
            if (value == null || value is string || value.GetType().IsValueType) return true;
            Object o = value as Object;
            if ((object)o != null)
            {
                Object mapped;
                if (map.TryGetValue(o, out mapped)) copy = mapped;
                return true;
            }
            Type t = value.GetType();
            if (depth > 7) return false;
            Array array = value as Array;
            // Arrays and lists nest to any level here, down to the depth cap, while Unity
            // serializes neither a jagged array nor a list of lists.
            if (array != null && array.Rank == 1)
            {
                Array a = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < a.Length; i++) a.SetValue(CopyItem(array.GetValue(i), map, depth), i);
                copy = a;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(CopyItem(item, map, depth));
                copy = list;
                return true;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace ?? "").StartsWith("System")) return false;
            copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(value, copy, map, depth + 1);
            return true;
        }

        private static object CopyItem(object item, Dictionary<Object, Object> map, int depth)
        {
            object copy;
            return TryCopy(item, map, depth + 1, out copy) ? copy : item;
        }
    }
}
