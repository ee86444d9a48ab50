/*
 * Relays pointer enter, exit and click from the event system to subscribers such as dependent
 * highlights, gating enter and click on the assigned Button's interactable flag.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
    public class ButtonPointerEventsController : MonoBehaviour, IPointerEventsController
    {
        // Fields
        public Button button;
        public event Action<PointerEventData> PointerEntered;
        public event Action<PointerEventData> PointerExited;
        public event Action<PointerEventData> PointerClicked;

        // Properties
        public bool isInteractable => button.interactable;

        // Methods
        private void Reset()
        {
            // Runs when the component is added or reset in the editor, and fills button only if it
            // is still empty.
            if (button == null)
                button = GetComponent<Button>();
        }

        private void OnDestroy()
        {
            // Clearing the events on destroy drops this object's references to every subscriber.
            PointerEntered = null;
            PointerExited = null;
            PointerClicked = null;
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            if (button.interactable == true)
                PointerEntered?.Invoke(eventData);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            // Exit is forwarded even when the button is not interactable, so a highlight raised
            // earlier can still be cleared.
            PointerExited?.Invoke(eventData);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (button.interactable == true)
                PointerClicked?.Invoke(eventData);
        }
    }
}
