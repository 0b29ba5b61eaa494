// Stand-in for UnityEngine.EventSystems (Unity engine): the event system that keeps the selected
// object, the pointer event data the host hands to handlers, and the handler interfaces.
namespace UnityEngine.EventSystems
{
    /// <summary>Keeps the selected UI object; the last one enabled is the current one.</summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject firstSelectedGameObject { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        private void OnEnable()
        {
            current = this;
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            currentSelectedGameObject = selected;
        }
    }

    /// <summary>Data of an event sent by an event system.</summary>
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    /// <summary>What a raycast from the pointer hit.</summary>
    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    /// <summary>A pointer press, click or drag; the host fills in where it is and what it hit.</summary>
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        /// <summary>How far the pointer moved since the last drag event.</summary>
        public Vector2 delta { get; set; }

        /// <summary>The object under the pointer when it was pressed.</summary>
        public RaycastResult pointerPressRaycast { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
