/*
 * On hover, shows the tactical aid tooltip at the left-bottom pivot. It uses an article instance
 * when one is set and the base parameters otherwise.
 */
using UnityEngine;
using meldefen.Regiments.TacAids;

namespace meldefen.Regiments.GUI.Tooltips
{
    public class TacAidTooltipCaller : TooltipCallerBase
    {
        /// <summary>
        /// These fields are set from code and hidden from the inspector; when both are null,
        /// hovering shows nothing.
        /// </summary>
        [HideInInspector]
        public TacAidArticleInstance taai;
        [HideInInspector]
        public TacAidParametersBase tacAidParams;

        public override void ShowPopUp()
        {
            if (taai != null)
            {
                // Here the pivot is set before Show is called.
                TacAidTooltip.active.SetPivot(TooltipBase.eTooltipPivot.LeftBottom);
                TacAidTooltip.active.Show(taai);
            }
            else if (tacAidParams != null)
            {
                TacAidTooltip.active.SetPivot(TooltipBase.eTooltipPivot.LeftBottom);
                TacAidTooltip.active.Show(tacAidParams);
            }
        }

        public override void HidePopUp()
        {
            if (TacAidTooltip.active == null)
                return;

            TacAidTooltip.active.Hide();
        }
    }
}
