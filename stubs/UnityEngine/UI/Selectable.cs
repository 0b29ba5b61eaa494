// Stand-in for UnityEngine.UI.Selectable, Button and InputField (Unity engine): interactable UI
// elements; a button click runs the onClick listeners.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A UI element the player can interact with.</summary>
    public class Selectable : UIBehaviour
    {
        private bool _interactable = true;

        /// <summary>The graphic that shows the element's state; by default the Image on its object.</summary>
        public Graphic targetGraphic;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        public Image image
        {
            get { return targetGraphic != null ? targetGraphic as Image : GetComponent<Image>(); }
            set { targetGraphic = value; }
        }

        /// <summary>True when the element is interactable and enabled on an active object.</summary>
        public bool IsInteractable()
        {
            return _interactable && IsActive();
        }

        /// <summary>The nearest interactable selectable placed lower on screen, or null.</summary>
        public Selectable FindSelectableOnDown()
        {
            Selectable best = null;
            float bestDistance = float.MaxValue;
            Vector3 here = transform.position;
            foreach (GameObject go in GameObject.AllLive)
            {
                Selectable other = go.GetComponent<Selectable>();
                if (other == null || other == this || !other.IsInteractable())
                {
                    continue;
                }
                Vector3 there = other.transform.position;
                if (there.y >= here.y)
                {
                    continue;
                }
                float dx = there.x - here.x;
                float dy = there.y - here.y;
                float distance = dx * dx + dy * dy;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = other;
                }
            }
            return best;
        }
    }

    /// <summary>A button; a click runs onClick when the button is interactable and active.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        /// <summary>The event a button raises when clicked.</summary>
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }

        /// <summary>Clicks the button: runs the listeners unless it is inactive or not interactable.</summary>
        public void Press()
        {
            if (IsInteractable())
            {
                _onClick.Invoke();
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Press();
        }
    }

    /// <summary>A text entry field.</summary>
    public class InputField : Selectable, IPointerClickHandler
    {
        /// <summary>A click selects the field in the current event system.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable() && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            }
        }
    }
}
