using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Script.Data
{
    /// <summary>
    /// Added to the globe: hands the presses, releases and clicks the player makes on it to its
    /// listeners (the world manager).
    /// </summary>
    public class Earth : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public event Action<PointerEventData> onPointerDown;
        public event Action<PointerEventData> onPointerUp;
        public event Action<PointerEventData> onPointerClick;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (onPointerDown != null)
                onPointerDown(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (onPointerUp != null)
                onPointerUp(eventData);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (onPointerClick != null)
                onPointerClick(eventData);
        }
    }
}
