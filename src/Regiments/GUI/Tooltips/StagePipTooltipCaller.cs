/*
 * Pointer-driven caller that shows the stage tooltip for pips not yet passed and hides it for pips
 * that are passed.
 */
using meldefen.Regiments.Menu.GUI.CampaignMenu;
using UnityEngine;
using UnityEngine.EventSystems;

namespace meldefen.Regiments.GUI.Tooltips
{
    public class StagePipTooltipCaller : TooltipCallerBase, IPointerEnterHandler, IPointerExitHandler
    {
        public StagePip stagePip;

        /// <summary>
        /// In the editor, Reset fills stagePip from the same object when it is unset.
        /// </summary>
        void Reset()
        {
            if (stagePip == null)
            {
                stagePip = GetComponent<StagePip>();
            }
        }
        
        public override void ShowPopUp()
        {
            if (stagePip.state != StagePip.eState.Passed)
            {
                StagePipTooltip.active.Show(stagePip);
            }
            else
            {
                HidePopUp();
            }
        }

        public override void HidePopUp()
        {
            // The tooltip singleton may be absent, and hiding is skipped in that case.
            if (NullChecks.isNotNull(StagePipTooltip.active))
            {
                StagePipTooltip.active.Hide();
            }
        }
    }
}
