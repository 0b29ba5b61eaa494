using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Script.Manager;

namespace Assets.Script.Data
{
    /// <summary>
    /// Added to the globe: hands the presses, releases and clicks the player makes on it to its
    /// listeners (the world manager). A click is also a click on the screen, which closes the
    /// open icon popups.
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
            EventManager.Instance.DispatchEvent(new ScreenClickEventArgs(eventData.pointerPressRaycast.gameObject));
            if (onPointerClick != null)
                onPointerClick(eventData);
        }
    }
}
