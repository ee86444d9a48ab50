/*
 * Relays pointer enter, exit and click to subscribers on objects without a Button. Unlike the
 * button variant, it forwards every event and always reports itself interactable.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace meldefen.Regiments.GUI
{
    public class PointerEventsController : MonoBehaviour, IPointerEventsController
    {
        // Events
        public event Action<PointerEventData> PointerEntered;
        public event Action<PointerEventData> PointerExited;
        public event Action<PointerEventData> PointerClicked;

		// Properties
        public bool isInteractable => true;
        
        // Methods
        private void OnDestroy()
        {
            // Clearing the events on destroy releases every subscriber reference held here.
            PointerEntered = null;
            PointerExited = null;
            PointerClicked = null;
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            PointerEntered?.Invoke(eventData);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            PointerExited?.Invoke(eventData);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            PointerClicked?.Invoke(eventData);
        }
    }
}
