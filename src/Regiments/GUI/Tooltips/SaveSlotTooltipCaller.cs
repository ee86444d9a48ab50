/*
 * On hover, shows the advanced rules of a save slot in the save slot tooltip, using the rules
 * handed in through Setup.
 */
using UnityEngine.EventSystems;
using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.GUI.Tooltips
{
    public class SaveSlotTooltipCaller : TooltipCallerBase, IPointerEnterHandler, IPointerExitHandler
    {
        private AdvancedRulesData advRules;

        public TooltipBase.eTooltipPivot pivot;

        public void Setup(AdvancedRulesData advRules)
        {
            this.advRules = advRules;
        }

        public override void ShowPopUp()
        {
            // Nothing is shown until Setup has supplied rules. The pivot is applied after Show.
            if (advRules != null && NullChecks.isNotNull(SaveSlotTooltip.instance))
            {
                SaveSlotTooltip.instance.Show(advRules);
                SaveSlotTooltip.instance.SetPivot(pivot);
            }
        }

        public override void HidePopUp()
        {
            if (NullChecks.isNotNull(SaveSlotTooltip.instance))
                SaveSlotTooltip.instance.Hide();
        }
    }
}
