// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent, a list of
// listeners that Invoke runs in the order they were added, then the event's persistent calls (the
// calls saved with the event in a prefab, which Instantiate copies; runtime listeners are not
// copied).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// A call saved with an event: the public method named method, on target or, when type names
    /// a component type, on that component of the target object; argument, if any, is the method's
    /// one parameter written as text.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string type;
        public string method;
        public string argument;

        internal void Invoke()
        {
            object receiver = target;
            GameObject go = target as GameObject;
            if (go != null && !string.IsNullOrEmpty(type))
            {
                Type component = Resources.FindType(type);
                receiver = component == null ? null : go.GetComponent(component);
            }
            Object alive = receiver as Object;
            if (alive == null)
            {
                return;
            }
            int count = string.IsNullOrEmpty(argument) ? 0 : 1;
            foreach (MethodInfo m in receiver.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                ParameterInfo[] parameters = m.GetParameters();
                if (m.Name != method || parameters.Length != count)
                {
                    continue;
                }
                Type p = count == 0 ? null : parameters[0].ParameterType;
                object[] args = count == 0 ? null : new[] { p.IsEnum ? Enum.Parse(p, argument) : Convert.ChangeType(argument, p, CultureInfo.InvariantCulture) };
                m.Invoke(receiver, BindingFlags.DoNotWrapExceptions, null, args, null);
                return;
            }
            Debug.LogError("No method " + method + " on " + alive.name);
        }
    }

    /// <summary>Keeps the runtime listeners and the persistent calls of an event.</summary>
    public abstract class UnityEventBase
    {
        [NonSerialized]
        protected readonly List<Delegate> _calls = new List<Delegate>();

        private List<PersistentCall> _persistentCalls = new List<PersistentCall>();

        public void RemoveAllListeners()
        {
            _calls.Clear();
        }

        protected void InvokePersistentCalls()
        {
            foreach (PersistentCall call in _persistentCalls.ToArray())
            {
                call.Invoke();
            }
        }
    }

    /// <summary>An event without arguments.</summary>
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            _calls.Add(call);
        }

        /// <summary>Runs every listener, then the persistent calls; a listener added while running waits for the next call.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in _calls.ToArray())
            {
                call();
            }
            InvokePersistentCalls();
        }
    }
}
