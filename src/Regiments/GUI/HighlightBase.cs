/*
 * Base for pointer-driven highlights that swap a colour between highlightColor and an idle colour.
 * In independent mode the object's own pointer callbacks drive the subclass handlers. Otherwise
 * enter and exit come from an IPointerEventsController on this object or a parent, subscribed
 * while enabled. ForceHighlight and ClearState let other code pin or release the highlighted look.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace meldefen.Regiments.GUI
{
    public abstract class HighlightBase : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        // Fields       
        public Color highlightColor = Color.black;
        public bool isIndependent = true;
        protected Color bkpColor;
        public bool overrideBkpColor = false;
        public Color customBkpColor = Color.white;
        protected IPointerEventsController pointerEvents;
        protected bool isPointerOver = false;

        // Properties
        public Color idleColor
        { 
            get 
            {
                // bkpColor is the colour the subclass captured before any highlight;
                // overrideBkpColor replaces it with customBkpColor.
                return overrideBkpColor ? customBkpColor : bkpColor;
            } 
        }

        // Methods
        protected abstract void PointerEnteredHandler(PointerEventData eventData);
        protected abstract void PointerExitedHandler(PointerEventData eventData);

        // Event Methods
        protected virtual void OnEnable()
        {
            if (!isIndependent)
            {
                // Searches inactive parents as well, and expects a controller to be found.
                pointerEvents = GetComponentInParent<IPointerEventsController>(true);
                pointerEvents.PointerEntered += PointerEnteredHandler;
                pointerEvents.PointerExited += PointerExitedHandler;
            }
            // Resets to the idle colour on every enable, so subclass handlers must accept a null
            // eventData.
            PointerExitedHandler(null);
        }

        protected virtual void OnDisable()
        {
            if (!isIndependent && pointerEvents != null)
            {
                pointerEvents.PointerEntered -= PointerEnteredHandler;
                pointerEvents.PointerExited -= PointerExitedHandler;
            }
        }

        public void ForceHighlight()
        {
            // Unsubscribing after highlighting keeps a later pointer exit from undoing the forced
            // look until ClearState or a re-enable.
            PointerEnteredHandler(null);

            if (!isIndependent && pointerEvents != null)
            {
                pointerEvents.PointerEntered -= PointerEnteredHandler;
                pointerEvents.PointerExited -= PointerExitedHandler;
            }
        }

        public void ClearState()
        {
            PointerExitedHandler(null);

            if (!isIndependent && pointerEvents != null)
            {
                pointerEvents.PointerEntered -= PointerEnteredHandler;
                // Removing before adding leaves a single subscription, whether or not
                // ForceHighlight removed it earlier.
                pointerEvents.PointerExited -= PointerExitedHandler;

                pointerEvents.PointerEntered += PointerEnteredHandler;
                pointerEvents.PointerExited += PointerExitedHandler;
            }
        }


        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            if (isIndependent)
            {
                PointerEnteredHandler(eventData);
            }
            // isPointerOver tracks only this object's own pointer events, in both modes.
            isPointerOver = true;
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            if (isIndependent)
            {
                PointerExitedHandler(eventData);
            }
            isPointerOver = false;
        }
    }
}
