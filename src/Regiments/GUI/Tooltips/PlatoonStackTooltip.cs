/*
 * Fills a side panel with a platoon stack's remaining units, callsign and ammo state, and shows it
 * alongside the platoon tooltip. Its canvas group alpha is set along with showing and hiding.
 * OnShow and OnHide let other code react. The panel stays pinned to the right edge and moves
 * inward while the platoon tooltip is shown.
 */
using UnityEngine;
using meldefen.Localization;
using System;
using meldefen.Regiments.Zones;

namespace meldefen.Regiments.GUI.Tooltips
{
    public class PlatoonStackTooltip : TooltipBase
    {
        private static SceneSingletonAccessor<PlatoonStackTooltip> sc = new SceneSingletonAccessor<PlatoonStackTooltip>(false);
        public static PlatoonStackTooltip active => sc.instance;

        public event Action OnShow;
        public event Action OnHide;

        // params
        public CanvasGroup cg;

        public TMPro.TextMeshProUGUI unitsRemaining;
        public TMPro.TextMeshProUGUI callsign;
        public TMPro.TextMeshProUGUI supplies;
        public Color highlightColor;

        public void Show(PlatoonParameters pltParameters, string pltcallsign, int unitCount, float ammo01)
        {
            base.Show();

            cg.alpha = 1;

            var unitsLeftText = LocalizationManager.GetString("LS_StackUnitsLeft");
            // A unitCount of -1 marks an unlimited stack and prints " --- " instead of a number.
            var unitsLeftValue = (unitCount == -1 ? " --- " : unitCount.ToString()).TagColor(highlightColor);
            unitsRemaining.text = unitsLeftText + ": " + unitsLeftValue;

            callsign.text = LocalizationManager.GetString("LS_StackCallsign") + ": " + pltcallsign.TagColor(highlightColor);

            // Example: ammo01 of 0.75 prints "75 %" and prices the missing 0.25 through
            // RefitZone.GetAmmoCost. That cost is appended only when ammo is below full.
            var missingAmmo01 = 1f - ammo01;
            var suppliesNeeded = RefitZone.GetAmmoCost(pltParameters, missingAmmo01);

            supplies.text = LocalizationManager.GetString("LS_MainAmmo") + ": " + ammo01.ToString("0 %").TagColor(highlightColor);
            if (ammo01 < 1)
                supplies.text += " (" + LocalizationManager.GetString("LS_StackSupplies_Required") + " - " + suppliesNeeded.ToString("0") + ")";

            OnShow?.Invoke();
        }

        public override void Hide()
        {
            base.Hide();
            cg.alpha = 0;

            OnHide?.Invoke();
        }

        /// <summary>
        /// Drops all subscribers so the events hold no listeners after destruction.
        /// </summary>
        protected void OnDestroy()
        {
            OnShow = null;
            OnHide = null;
        }

        /// <summary>
        /// Ignores the cursor. The panel is pinned to the parent's right edge at its current width,
        /// inset 405 while PlatoonTooltip is shown and 0 otherwise.
        /// </summary>
        protected override void MovePanelToCursor()
        {
            float rightInset = PlatoonTooltip.active.isShown ? 405 : 0;
            rectTr.SetInsetAndSizeFromParentEdge(UnityEngine.RectTransform.Edge.Right, rightInset, rectTr.sizeDelta.x);
        }
    }
}
