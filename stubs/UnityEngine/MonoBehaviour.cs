// Stand-in for UnityEngine.Behaviour and UnityEngine.MonoBehaviour (Unity engine): components that
// can be enabled, and the scripted component whose Unity messages (Awake, OnEnable, Start, Update,
// ...) are found by name at any access level and run by the Engine loop; it runs coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        private bool _enabled = true;

        /// <summary>Enabling or disabling a MonoBehaviour on an active object runs OnEnable/OnDisable.</summary>
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb == null || !mb._awoken || !_gameObject.activeInHierarchy) return;
                if (value) mb.Wake();
                else mb.Disable();
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && _gameObject.activeInHierarchy; } }
    }

    /// <summary>Base of the game's scripts.</summary>
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal bool _awoken;
        internal bool _startRan;
        internal bool _onEnabled;

        /// <summary>Starts a coroutine; it runs at once up to its first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        /// <summary>Starts the coroutine method with this name.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Find(GetType(), methodName, 0);
            return m == null ? null : Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(c => c._root == routine); }

        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(c => c == routine); }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(c => c._owner == this && c._method == methodName); }

        public void StopAllCoroutines() { Engine.StopCoroutines(c => c._owner == this); }

        /// <summary>Awake once, then OnEnable when enabled; run when the object becomes active.</summary>
        internal void Wake()
        {
            if (!_awoken)
            {
                _awoken = true;
                Send("Awake");
                if (_destroyed || !_gameObject.activeInHierarchy) return;
            }
            if (enabled && !_onEnabled)
            {
                _onEnabled = true;
                Send("OnEnable");
            }
        }

        /// <summary>OnDisable (when enabled) and the end of its coroutines; the object went inactive.</summary>
        internal void Sleep()
        {
            Disable();
            StopAllCoroutines();
        }

        internal void Disable()
        {
            if (!_onEnabled) return;
            _onEnabled = false;
            Send("OnDisable");
        }

        /// <summary>Calls the named Unity message if the script declares it; errors are logged like Unity.</summary>
        internal void Send(string message, params object[] args)
        {
            MethodInfo m = Find(GetType(), message, args.Length);
            if (m == null) return;
            try
            {
                object result = m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
                IEnumerator routine = result as IEnumerator;
                if (routine != null) Engine.StartCoroutine(this, routine, message);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>The most derived method with this name and parameter count, at any access level.</summary>
        private static MethodInfo Find(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            MethodInfo m;
            if (_methods.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (candidate.Name == name && !candidate.IsGenericMethod && candidate.GetParameters().Length == parameterCount) { m = candidate; break; }
            _methods[key] = m;
            return m;
        }
    }
}
