/*
 * Tints a multi-select item's icon by pointer hover. Every frame it also hides both stack icons
 * and sets the icon background from the active player's colour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class MultiSelectPlatoonItemColor : MonoBehaviour,
                                        IPointerEnterHandler, IPointerExitHandler
    {
        public PlatoonItemVisuals piVis;

        public Color nonFocusedColor;
        public Color focusedColor;
        /// <summary>
        /// Set by pointer enter and cleared by pointer exit; Update reads it each frame.
        /// </summary>
        bool isFocused;

        public void OnPointerEnter(PointerEventData pointerEventData)
        {
            isFocused = true;
        }

        public void OnPointerExit(PointerEventData pointerEventData)
        {
            isFocused = false;
        }

        void Update()
        {
            piVis.icon.color = isFocused ? focusedColor : nonFocusedColor;
            // Disabled again every frame, so anything that enables these icons elsewhere is
            // overridden.
            piVis.icon_stack1.enabled = false;
            piVis.icon_stack2.enabled = false;
            var pColor = GameQueries.activePlayer.color;

            piVis.iconBkg.color = pColor.GetShadowSelectionColor(true);
        }
    }
}
