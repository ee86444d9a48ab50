/*
 * Fills the task force list of the campaign results with three items, reading entries 1 to 3 of
 * the player's bought task forces. An index past the end of the list gives the item null;
 * otherwise the task force asset is looked up by GUID and passed in.
 */
using meldefen.Regiments.SaveStates;
using UnityEngine;
using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class WarfareResultsTFList : MonoBehaviour
    {
        public Transform tfsLayout;
        public GameObject tfItemPrefab;

        public void Init(WarfareSaveSlotRecord slotRecord)
        {
            tfsLayout.ClearChildren();

            var playerSaveState = slotRecord.finalSave.playerSave;

            for (var i = 1; i < 4; i++)
            {
                var go = WPUtils.Instantiate(tfItemPrefab, tfsLayout, false);
                go.transform.localScale = Vector3.one;
                var com = go.GetComponent<OpResultsTaskForcesItem>();

                // E.g. with two bought task forces, the first item gets entry 1 and the second and
                // third items get null.
                if (i >= playerSaveState.boughtTFs.Count)
                {
                    com.Init(null);
                    continue;
                }

                var tf = GUIDManager.GuidToSO<TaskForceParameters>(playerSaveState.boughtTFs[i]);
                com.Init(tf);
            }
        }
    }
}
