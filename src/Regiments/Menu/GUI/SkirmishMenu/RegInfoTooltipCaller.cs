/*
 * Sits on an entry of a force dropdown list and shows the regiment tooltip for the force under the
 * pointer. It hides the tooltip on exit, on release and over the Random entry. The entry's sibling
 * position is turned into a force index.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using meldefen.Regiments.GUI.Tooltips;
using TMPro;

namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    public class RegInfoTooltipCaller : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
    {
        public SlotMainBody slot;

        TMP_Dropdown dropdown;

        void Start()
        {
            dropdown = slot.GetComponent<TMP_Dropdown>();
        }
       
        public void OnPointerEnter(PointerEventData eventData)
        {
            // Example: the entry at sibling 2 gives index 1 and shows validForces[0], while
            // sibling 1 gives index 0, the Random entry.
            int index = GetIndex();
            if(index == 0)
            {
                RegInfoTooltip.active.Hide();
                return;
            }
            // Reads the slot's validForces, so the list entries must still match the current
            // coalition.
            ForceSetupParameters paras = slot.validForces[index - 1];
            RegInfoTooltip.active.Show(paras.mainBody);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            RegInfoTooltip.active.Hide();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            RegInfoTooltip.active.Hide();
        }

        int GetIndex()
        {
            // Stays -1 if this object is not found among its parent's children.
            int index = -1;       
            Transform self = transform;
            Transform parentTransform = self.parent;
            for (int i = 0; i < parentTransform.childCount; i++)
            {
                if (parentTransform.GetChild(i) == self)
                {
                    //Because of the Random item
                    index = i - 1;
                    break;
                }
            }

            return index;
        }
    }
}
