using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// Sample code for how to use tab navigation on inputfields and buttons.
/// </summary>
public class InputNavigator : MonoBehaviour
{
    /// <summary>
    /// Taken from EventSystem.current in Start, so an EventSystem must exist by then or a Tab press
    /// throws.
    /// </summary>
    EventSystem system;
    public InputNavigator()
    { }
    // Use this for initialization
    void Start()
    {
        //Get a Reference of the EventSystem for tracking the current selected GameObject
        system = EventSystem.current;
    }

    void Update()
    {
        // GetKeyDown fires once per press, so holding Tab moves only one step.
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            //You just pressed the Tab key \o/

            //Lets find a reference to the next Selectable immediately below the current Selected UI Element
            //If the FindSelectableOnDown is null, it means there are no more UI elements after this
            //In that case refer to the firstSelectedGameObject reference and assign it as the next Selected UI Element
            //If that is also null, you forgot to assign it! This will make sure to return null in that case so it wont throw any errors

            //Note: You can even do a reverse tab by using FindSelectableOnLeft/FindSelectableOnUp and firstInputField.lastGameObject instead

            GameObject current = system.currentSelectedGameObject;
            Selectable currentSelectable = current != null ? current.GetComponent<Selectable>() : null;
            // Null when nothing is selected, when the selection has no Selectable, or when nothing
            // lies below it.
            Selectable next = currentSelectable != null ? currentSelectable.FindSelectableOnDown() : null;

            if (next != null)
            {
                InputField inputfield = next.GetComponent<InputField>();

                if (inputfield != null)
                {
                    inputfield.OnPointerClick(new PointerEventData(system));  //if it's an input field, also set the text caret
                }
                system.SetSelectedGameObject(next.gameObject, new BaseEventData(system));
            }
            else
            {
                // firstSelectedGameObject may be null, which clears the selection.
                system.SetSelectedGameObject(system.firstSelectedGameObject, new BaseEventData(system));
            }
        }
    }

}
