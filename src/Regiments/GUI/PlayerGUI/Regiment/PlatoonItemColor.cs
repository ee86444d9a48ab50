/*
 * Recolors a platoon item every frame from its PlatoonItem's state: the icon, the icon background
 * and the name labels. The state covers whether the platoon is in the field, retreating or
 * selected, and otherwise whether the article is picked for buying, affordable or under the
 * pointer. Pointer enter and exit only flip isFocused, which only the icon logic reads. Each frame
 * runs the icon, background and text updates in turn.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class PlatoonItemColor : MonoBehaviour
        , IPointerEnterHandler, IPointerExitHandler
    {
        public Color boughtColor;
        public Color affordableColor;
        public Color unaffordableColor;
        public Color focusedColor;
        public Color selectedForBuyingColor;

        [Space(3)]
        public Color retreatingColor;

        //---

        PlatoonItem pltItem;

        [Space(3)]
        public PlatoonItemVisuals piVis;

        bool isFocused;

        //---

        void Awake()
        {
            pltItem = GetComponent<PlatoonItem>();
        }

        //---

        void IPointerEnterHandler.OnPointerEnter(PointerEventData pointerEventData)
        {
            isFocused = true;
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData pointerEventData)
        {
            isFocused = false;
        }

        //---

        void Update()
        {
            // All three updates read pltItem.pai, so nothing is recolored until the item holds an
            // article.
            if (!pltItem.hasPAI) return;

            UpdateIcon();
            UpdateBkg();
            UpdateText();
        }

        void UpdateIcon()
        {
            // Priority runs top to bottom. A fielded platoon is colored by its retreat or
            // selection state. Only a platoon not yet in the field falls through to the
            // buy-selection, affordability and hover colors.
            if (pltItem.pai.isPltActive)
            {
                if (pltItem.pai.platoon.isRetreating)
                {
                    piVis.icon.color = retreatingColor;
                }
                else if (pltItem.pai.platoon.isSelected)
                {
                    piVis.icon.color = PltIconUtilities.GetShadowSelectionColor(boughtColor, true);
                }
                else
                {
                    piVis.icon.color = PltIconUtilities.GetShadowSelectionColor(boughtColor, false);
                }
            }
            else if (pltItem.isSelectedForBuying)
            {
                piVis.icon.color = selectedForBuyingColor;
            }
            else if (!(pltItem.IsArticleAvailable))
            {
                piVis.icon.color = unaffordableColor;
            }
            else if (isFocused)
            {
                piVis.icon.color = focusedColor;
            }
            else
            {
                piVis.icon.color = affordableColor;
            }
        }

        void UpdateBkg()
        {
            var p = GameQueries.activePlayer.color;

            if (pltItem.pai.isPltActive)
            {
                if (pltItem.pai.platoon.isRetreating)
                {
                    piVis.iconBkg.color = PltIconUtilities.GetDesaturatedColor(p);
                }
                else if (pltItem.pai.platoon.isSelected)
                {
                    piVis.iconBkg.color = PltIconUtilities.GetShadowSelectionColor(p, true);
                }
                else
                {
                    piVis.iconBkg.color = PltIconUtilities.GetShadowSelectionColor(p, false);
                }
            }
            else
            {
                // Unaffordable means the price is above the deployment points not yet allocated.
                // An equal amount still counts as affordable.
                if (pltItem.pai.price > GameQueries.activePlayer.deploymentPoints.GetNonAllocatedDPs())
                {
                    // Dividing a Color scales all four channels, so the original alpha is passed
                    // back in. For example, (1, 0, 0, 1) becomes (0.25, 0, 0, 0.25) and then gets
                    // alpha 1 again.
                    piVis.iconBkg.color = ColorExtensions._SwitchAlpha(unaffordableColor / 4f, unaffordableColor.a);
                }
                else
                {
                    piVis.iconBkg.color = ColorExtensions._SwitchAlpha(affordableColor / 6f, affordableColor.a);
                }
            }
        }

        void UpdateText()
        {
            // Names take unaffordableColor only for a depleted article with no platoon in the
            // field. Every other case resets them to white.
            if (pltItem.pai.isDepleted && !pltItem.pai.isPltActive)
            {
                piVis.nameTR.text.color = unaffordableColor;
                piVis.squadNameTR.text.color = unaffordableColor;
            }
            else
            {
                piVis.nameTR.text.color = Color.white;
                piVis.squadNameTR.text.color = Color.white;
            }
        }
    }
}
