// Stand-in for UnityEngine.EventSystems.EventTrigger and ExecuteEvents (Unity engine): the trigger
// runs the calls saved for the drag events it receives; ExecuteEvents sends an event to the handlers
// on an object and logs an exception thrown by one, as Unity's event system does.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        Drag,
        BeginDrag,
        EndDrag,
    }

    /// <summary>Runs the saved calls whose event is the one received.</summary>
    public class EventTrigger : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>A saved call (target, type, method) with the event that runs it.</summary>
        [Serializable]
        public class Entry : PersistentCall
        {
            public EventTriggerType eventID;
        }

        public List<Entry> triggers = new List<Entry>();

        public void OnBeginDrag(PointerEventData eventData) { Run(EventTriggerType.BeginDrag); }

        public void OnDrag(PointerEventData eventData) { Run(EventTriggerType.Drag); }

        public void OnEndDrag(PointerEventData eventData) { Run(EventTriggerType.EndDrag); }

        private void Run(EventTriggerType id)
        {
            foreach (Entry entry in triggers.ToArray())
                if (entry.eventID == id) entry.Invoke();
        }
    }

    /// <summary>Sends events to the handlers on an object.</summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);

        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, d) => h.OnBeginDrag((PointerEventData)d);
        public static readonly EventFunction<IDragHandler> dragHandler = (h, d) => h.OnDrag((PointerEventData)d);
        public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, d) => h.OnEndDrag((PointerEventData)d);

        /// <summary>Calls the function on each handler of type T on the object; false when it has none.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            T[] handlers = target.GetComponents<T>();
            foreach (T handler in handlers)
            {
                try { functor(handler, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Length > 0;
        }
    }
}
