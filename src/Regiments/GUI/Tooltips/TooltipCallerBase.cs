/*
 * Base class for hover tooltips: Unity's pointer events call ShowPopUp on enter and HidePopUp on
 * exit.
 */
using UnityEngine.EventSystems;

namespace meldefen.Regiments.GUI.Tooltips
{
    public abstract class TooltipCallerBase : UnityEngine.MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public abstract void ShowPopUp();
        public abstract void HidePopUp();

        /// <summary>
        /// Hides the tooltip when the object is disabled, so a tooltip this caller showed does not
        /// stay up after the caller is turned off.
        /// </summary>
        private void OnDisable()
        {
            HidePopUp();
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            ShowPopUp();
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            HidePopUp();
        }
    }

}
