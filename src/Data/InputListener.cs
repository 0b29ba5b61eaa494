using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Script.Data
{
    /// <summary>
    /// Passes the drag events the event system sends to an object on to whoever subscribed, so
    /// code can listen to drags on objects it does not own.
    /// </summary>
    public class InputListener : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public event Action<PointerEventData> onBeginDrag;
        public event Action<PointerEventData> onDrag;
        public event Action<PointerEventData> onEndDrag;

        /// <summary>
        /// The listener on the object, added on first use.
        /// </summary>
        public static InputListener Get(GameObject go)
        {
            InputListener listener = go.GetComponent<InputListener>();
            if (listener == null)
            {
                listener = go.AddComponent<InputListener>();
            }
            return listener;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (onBeginDrag != null)
            {
                onBeginDrag(eventData);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (onDrag != null)
            {
                onDrag(eventData);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (onEndDrag != null)
            {
                onEndDrag(eventData);
            }
        }
    }
}
