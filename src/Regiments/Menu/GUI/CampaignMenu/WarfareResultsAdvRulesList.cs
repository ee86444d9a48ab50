/*
 * Lists the advanced rules a campaign was played with: Init clears the layout and spawns one row
 * for each of ten settings read from the campaign's advRulesData, in a fixed order. Each row gets
 * a name ID, a value text and a flag, all passed to OpResultsAdvRulesItem.Init.
 */
using meldefen.Regiments.SaveStates;
using UnityEngine;
using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class WarfareResultsAdvRulesList : MonoBehaviour
    {
        public Transform layout;
        public GameObject itemPrefab;

        public void Init(WarfareSaveSlotRecord slotRecord)
        {
            layout.ClearChildren();

            var r = slotRecord.campSaveState.advRulesData;

            SpawnItem("LS_Rules_Cards", r.EventCardMode == eEventCardMode.Random
                ? "LS_Yes"
                : "LS_No", r.EventCardMode == eEventCardMode.Selectable);
            SpawnItem("LS_Rules_BadLuck", r.BadLuck ? "LS_Yes" : "LS_No", r.BadLuck);
            SpawnItem("LS_Rules_LongPhases", r.LongPhases ? "LS_Yes" : "LS_No", r.LongPhases);
            SpawnItem("LS_Rules_Damage", r.HighLethality ? "LS_Yes" : "LS_No", r.HighLethality);
            // Modifiers print with one decimal, e.g. 1.5 as "1.5" and 2 as "2.0", and flag the row
            // whenever the value is not exactly 1.
            SpawnItem("LS_Rules_ModAccuracy", r.accuracyModifier.ToString("0.0"), r.accuracyModifier != 1f);
            SpawnItem("LS_Rules_ModDamage", r.damageModifier.ToString("0.0"), r.damageModifier != 1f);
            SpawnItem("LS_Rules_ModIndirDmg", r.indirDamageModifier.ToString("0.0"), r.indirDamageModifier != 1f);
            SpawnItem("LS_Rules_ModSupp", r.suppressModifier.ToString("0.0"), r.suppressModifier != 1f);
            SpawnItem("LS_Rules_ModRange", r.rangeModifier.ToString("0.0"), r.rangeModifier != 1f);
            SpawnItem("LS_Rules_ModSpeed", r.speedModifer.ToString("0.0"), r.speedModifer != 1f);
        }

        private OpResultsAdvRulesItem SpawnItem(string name, string value, bool isDefault)
        {
            // The scale is forced to one after parenting so the row does not keep any other scale.
            var go = WPUtils.Instantiate(itemPrefab, layout, false);
            go.transform.localScale = Vector3.one;
            var com = go.GetComponent<OpResultsAdvRulesItem>();

            com.Init(name, value, isDefault);

            return com;
        }
    }
}
