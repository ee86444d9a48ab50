/*
 * Holds a platoon's parameters, and optionally a stack or an article, and picks the unit count the
 * tooltips show on hover. A stack takes precedence and also shows the stack tooltip. An article
 * supplies its max unit count. Otherwise the parameters' own max is used.
 */
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;

namespace meldefen.Regiments.GUI.Tooltips
{
    public class PlatoonTooltipCaller : TooltipCallerBase
    {
        private PlatoonParameters pltParams;
        private StackBase pltStack;
        private PlatoonArticle pltArticle;

        /// <summary>
        /// Omitted arguments stay null, and that decides which branch ShowPopUp takes.
        /// </summary>
        public void SetPltData(PlatoonParameters pltParams, StackBase pltStack = null, PlatoonArticle pltArticle = null)
        {
            Clear();
            this.pltParams = pltParams;
            this.pltStack = pltStack;
            this.pltArticle = pltArticle;
        }

        public void Clear()
        {
            pltParams = null;
            pltStack = null;
            pltArticle = null;
        }

        public override void ShowPopUp()
        {
            if (pltParams == null)
                return;

            if (pltStack != null)
            {
                // An unlimited stack passes -1, which PlatoonStackTooltip prints as " --- ".
                // Example: a limited stack with 3 remaining and a fielded 4-unit platoon gives 7.
                var count = !pltStack.isLimited ? -1 : pltStack.remainingStackUnits + (pltStack.platoon == null ? 0 : pltStack.platoon.unitCount);
                var maxSize = pltStack.maxSize;

                // The platoon tooltip gets the stack's max size, while the stack tooltip gets the
                // remaining count.
                PlatoonTooltip.active.Show(pltParams, maxSize);
                PlatoonStackTooltip.active.Show(pltParams, pltStack.callsign, count, pltStack.ammo01);
                return;
            }

            if (pltArticle != null)
            {
                var count = pltArticle.maxUnitCount;

                PlatoonTooltip.active.Show(pltParams, count);
                return;
            }

            PlatoonTooltip.active.Show(pltParams, pltParams.maxUnitCount);
        }

        /// <summary>
        /// Both tooltips are hidden because hovering a stack shows both of them.
        /// </summary>
        public override void HidePopUp()
        {
            if (PlatoonTooltip.active == null)
                return;

            if (NullChecks.isNotNull(PlatoonTooltip.active))
                PlatoonTooltip.active.Hide();

            if (NullChecks.isNotNull(PlatoonStackTooltip.active))
                PlatoonStackTooltip.active.Hide();

        }
    }
}
