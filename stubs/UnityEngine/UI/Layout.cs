// Stand-in for UnityEngine.UI layout and scaling components (Unity engine): ScrollRect moves its
// content by a drag and springs it back within its ends; GridLayoutGroup and CanvasScaler keep
// their settings; nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A scroll view: a drag moves the content along the allowed axes; out of a drag, content past
    /// an end springs back until its edges meet the view's (the view is this object's rect).
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private bool _inertia = true;
        private bool _dragging;
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        /// <summary>Seconds the content takes to spring back.</summary>
        public float elasticity = 0.1f;

        public void OnBeginDrag(PointerEventData eventData) { _dragging = true; }

        public void OnDrag(PointerEventData eventData)
        {
            content.anchoredPosition += new Vector2(horizontal ? eventData.delta.x : 0f, vertical ? eventData.delta.y : 0f);
        }

        public void OnEndDrag(PointerEventData eventData) { _dragging = false; }

        /// <summary>Whether the content keeps moving after a drag.</summary>
        public bool inertia
        {
            get { return _inertia; }
            set { _inertia = value; }
        }

        private void LateUpdate()
        {
            RectTransform view = transform as RectTransform;
            if (_dragging || content == null || view == null)
            {
                return;
            }
            Vector2 position = content.anchoredPosition;
            Vector2 target = new Vector2(Within(position.x, content.sizeDelta.x - view.sizeDelta.x, content.pivot.x),
                Within(position.y, content.sizeDelta.y - view.sizeDelta.y, content.pivot.y));
            if (target != position)
            {
                Vector2 next = position + (target - position) * Mathf.Min(1f, Time.unscaledDeltaTime / elasticity);
                content.anchoredPosition = (next - target).sqrMagnitude < 0.25f ? target : next;
            }
        }

        /// <summary>
        /// The position clamped so that content larger than the view covers it: with the pivot at
        /// 0, from 0 down to minus the overflow; at 1, from 0 up to the overflow.
        /// </summary>
        private static float Within(float position, float overflow, float pivot)
        {
            overflow = Mathf.Max(0f, overflow);
            return Mathf.Clamp(position, (pivot - 1f) * overflow, pivot * overflow);
        }
    }

    /// <summary>Places its children in a grid of equal cells.</summary>
    public class GridLayoutGroup : UIBehaviour
    {
        private Vector2 _cellSize = new Vector2(100f, 100f);

        public Vector2 cellSize
        {
            get { return _cellSize; }
            set { _cellSize = value; }
        }

        public Vector2 spacing { get; set; }
    }

    /// <summary>Scales a canvas from the resolution its layout was made for.</summary>
    public class CanvasScaler : UIBehaviour
    {
        private Vector2 _referenceResolution = new Vector2(800f, 600f);

        public Vector2 referenceResolution
        {
            get { return _referenceResolution; }
            set { _referenceResolution = value; }
        }
    }
}
