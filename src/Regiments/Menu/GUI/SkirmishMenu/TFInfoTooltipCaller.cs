/*
 * Hover handler for a slot's force field. It shows the regiment and task force tooltips for the
 * chosen force, and hides both on exit or when Random (null) is chosen. Releasing the pointer
 * hides only the task force tooltip.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using meldefen.Regiments.GUI.Tooltips;

namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    public class TFInfoTooltipCaller : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
    {
        public SlotMainBody slot;

        public void OnPointerEnter(PointerEventData eventData)
        {
            if(slot.forceSetup == null)
            {
                TFInfoTooltip.active.Hide();
                RegInfoTooltip.active.Hide();
                return;
            }

            RegInfoTooltip.active.Show(slot.forceSetup.mainBody);
            TFInfoTooltip.active.Show(slot.forceSetup);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            TFInfoTooltip.active.Hide();
            RegInfoTooltip.active.Hide();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            TFInfoTooltip.active.Hide();
        }
    }
}
