// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (Unity engine): a UI element that keeps
// its colour, material and raycast flag; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Base of the drawable UI elements.</summary>
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = Color.white;
        private bool _raycastTarget = true;

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public Material material { get; set; }

        /// <summary>Whether the element can receive pointer events.</summary>
        public bool raycastTarget
        {
            get { return _raycastTarget; }
            set { _raycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>Asks for the mesh to be rebuilt; there is no mesh in the stand-in.</summary>
        public void SetVerticesDirty()
        {
        }
    }

    /// <summary>A graphic that a mask can clip.</summary>
    public abstract class MaskableGraphic : Graphic
    {
    }
}
