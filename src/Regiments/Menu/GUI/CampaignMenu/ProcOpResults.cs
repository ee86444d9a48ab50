/*
 * Shows the result screen for a procedural operation save: Init removes extra entries from
 * extraInfoLayout, then sets the operation name and a result text taken from the run data.
 * ProcOpMenuPhasesList calls Init from its results button.
 */
using meldefen.Localization;
using meldefen.Regiments.SaveStates;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class ProcOpResults : MonoBehaviour
    {
        public static ProcOpResults active => ia.instance;
        private static SingletonAccessor<ProcOpResults> ia = new SingletonAccessor<ProcOpResults>(false);

        public L10NTextReplacer opName;
        public L10NTextReplacer resultDesc;

        public WarfareResultsGeneralStats genStats;
        public OpResultsHeader resHeader;
        public WarfareResultsStackStats stackStats;
        public WarfareResultsTFList tfList;
        public WarfareResultsAdvRulesList rulesList;

        public Transform extraInfoLayout;

        public void Init(ProcOpSaveSlotRecord slotRecord)
        {
            // Keeps the first child and deletes from the end; DestroyImmediate is needed because
            // Destroy is deferred, so childCount would not drop and the loop would never end.
            while (extraInfoLayout.childCount > 1)
                DestroyImmediate(extraInfoLayout.GetChild(extraInfoLayout.childCount - 1).gameObject);

            var procOpState = slotRecord.procOpSaveState;
            var runState = procOpState.procOpRunData;

            opName.SetID(runState.operationNameLocID);
            // Defeat picks defeatTextLocID; every other result picks victoryTextLocID.
            resultDesc.SetID(procOpState.result == eOpResult.Defeat ? runState.defeatTextLocID : runState.victoryTextLocID);
        }
    }
}
