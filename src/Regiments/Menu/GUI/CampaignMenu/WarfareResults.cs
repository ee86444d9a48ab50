/*
 * Fills the campaign results screen from a campaign save slot. Init trims extraInfoLayout, sets
 * the operation name and result text, then hands the same slot record to the general stats, result
 * header, stack stats, task force list and rules list, each of which reads what it needs from it.
 */
using meldefen.Localization;
using meldefen.Regiments.SaveStates;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class WarfareResults : MonoBehaviour
    {
        public static WarfareResults active => ia.instance;
        private static SingletonAccessor<WarfareResults> ia = new SingletonAccessor<WarfareResults>(false);

        public L10NTextReplacer opName;
        public L10NTextReplacer resultDesc;

        public WarfareResultsGeneralStats genStats;
        public OpResultsHeader resHeader;
        public WarfareResultsStackStats stackStats;
        public WarfareResultsTFList tfList;
        public WarfareResultsAdvRulesList rulesList;

        public Transform extraInfoLayout;

        public void Init(WarfareSaveSlotRecord slotRecord)
        {
            // Deletes children from the end until one is left, e.g. four children lose indices 3,
            // 2 and 1; immediate destruction lets childCount fall inside the loop.
            while (extraInfoLayout.childCount > 1)
                DestroyImmediate(extraInfoLayout.GetChild(extraInfoLayout.childCount - 1).gameObject);

            var campDesc = slotRecord.campDesc;
            var campState = slotRecord.campSaveState;
            
            opName.SetID(campDesc.operationNameLocID);
            resultDesc.SetID(campState.result == eOpResult.Defeat ? campDesc.defeatTextLocID : campDesc.victoryTextLocID);

            genStats.Init(slotRecord);
            resHeader.Init(campState.result);
            stackStats.Init(slotRecord);
            tfList.Init(slotRecord);
            rulesList.Init(slotRecord);
        }
    }
}
