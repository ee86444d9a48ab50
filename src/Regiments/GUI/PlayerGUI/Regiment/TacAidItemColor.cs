/*
 * Colors a tactical aid's icon every frame once an article is bound. Selected-for-buying wins;
 * otherwise an available aid shows focusedColor under the pointer and availableColor elsewhere. An
 * unavailable aid always shows unavailableColor. Pointer enter and exit only set isFocused.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class TacAidItemColor : MonoBehaviour
        , IPointerEnterHandler, IPointerExitHandler
    {
        public Color availableColor;
        public Color unavailableColor;
        public Color focusedColor;
        public Color selectedForBuyingColor;

        TacAidItem taItem;

        [Space(3)]
        public TacAidItemVisuals taVis;

        bool isFocused;

        void Awake()
        {
            taItem = GetComponent<TacAidItem>();
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData pointerEventData)
        {
            isFocused = true;
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData pointerEventData)
        {
            isFocused = false;
        }

        void Update()
        {
            // Without a bound article, taAI is not read and the icon keeps its last color.
            if (!taItem.hasTAI) return;

            UpdateIcon();
        }

        void UpdateIcon()
        {
            if (taItem.isSelectedForBuying)
            {
                taVis.icon.color = selectedForBuyingColor;
            }
            else if (taItem.taAI.IsAvailableFor(GameQueries.activePlayer))
            {
                // Hover only affects available aids; an unavailable one keeps unavailableColor
                // under the pointer.
                if (isFocused)
                {
                    taVis.icon.color = focusedColor;
                }
                else
                {
                    taVis.icon.color = availableColor;
                }
            }
            else
            {
                taVis.icon.color = unavailableColor;
            }
        }
    }
}
