// Stand-in for UnityEngine.Component (Unity engine): something attached to a GameObject, with the
// component lookups (GetComponent, GetComponentInChildren, ...) the game calls.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A part of a GameObject; created by GameObject.AddComponent.</summary>
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject._transform; } }

        public T GetComponent<T>() { return Pick<T>(_gameObject); }
        public bool CompareTag(string tag) { return _gameObject.CompareTag(tag); }

        /// <summary>The first T on this object or below it (active objects only unless includeInactive).</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>Every T on this object and below it, depth first.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t._gameObject.activeInHierarchy) return;
            foreach (Component c in t._gameObject._components) if (c is T) found.Add((T)(object)c);
            foreach (Transform child in t._children) Collect(child, includeInactive, found);
        }

        internal static T Pick<T>(GameObject go)
        {
            foreach (Component c in go._components) if (c is T) return (T)(object)c;
            return default(T);
        }
    }
}
