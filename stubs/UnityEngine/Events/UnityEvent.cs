// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent, a list of
// listeners that Invoke runs in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Keeps the listeners of an event.</summary>
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> _calls = new List<Delegate>();

        public void RemoveAllListeners()
        {
            _calls.Clear();
        }
    }

    /// <summary>An event without arguments.</summary>
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            _calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            _calls.Remove(call);
        }

        /// <summary>Runs every listener; a listener added while running waits for the next call.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in _calls.ToArray())
            {
                call();
            }
        }
    }

    /// <summary>An event with one argument.</summary>
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            _calls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            _calls.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in _calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
