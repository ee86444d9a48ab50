/*
 * Spawns one result item for each stack of each task force the player bought, taking the stacks
 * from the final save and the parameters from the task force asset looked up by GUID. Each item
 * receives the slot, the task force parameters, its stack state and its stack index within the
 * task force.
 */
using meldefen.Regiments.SaveStates;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class WarfareResultsStackStats : MonoBehaviour
    {
        public GameObject itemPrefab;
        public ContentSizeFitter fitter;
        public Transform layout;

        public void Init(WarfareSaveSlotRecord slotRecord)
        {
            var state = slotRecord.finalSave;

            // boughtTFs and tfStacks are indexed in step, so tfStacks needs at least as many
            // entries as boughtTFs.
            for (var t = 0; t < state.playerSave.boughtTFs.Count; t++)
            {
                for (var m = 0; m < state.playerSave.tfStacks[t].stacks.Length; m++)
                {
                    var stackSaveState = state.playerSave.tfStacks[t].stacks[m];
                    var stackParams = GUIDManager.GuidToSO<TaskForceParameters>(state.playerSave.boughtTFs[t]);

                    var item = Instantiate(itemPrefab, layout);
                    var com = item.GetComponent<OpResultsStackItem>();
                    com.Init(slotRecord, stackParams, stackSaveState, m);
                }
            }

            // Turning the fitter off and on makes it redo its sizing for the newly added items.
            fitter.enabled = false;
            fitter.enabled = true;
            fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        }
    }
}
