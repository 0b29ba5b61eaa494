// Stand-in for UnityEngine.UI layout and scaling components (Unity engine): ScrollRect moves its
// content by a drag; GridLayoutGroup and CanvasScaler keep their settings; nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A scroll view: a drag moves the content along the allowed axes.</summary>
    public class ScrollRect : UIBehaviour, IDragHandler
    {
        private bool _inertia = true;
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;

        public void OnDrag(PointerEventData eventData)
        {
            content.anchoredPosition += new Vector2(horizontal ? eventData.delta.x : 0f, vertical ? eventData.delta.y : 0f);
        }

        /// <summary>Whether the content keeps moving after a drag.</summary>
        public bool inertia
        {
            get { return _inertia; }
            set { _inertia = value; }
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
