/*
 * Builds one text block that sums up a save's advanced rules. It holds a colored header, four
 * yes/no rule lines, a blank line and then six numeric modifiers. Every label comes from the
 * localization table, so the layout is fixed while the wording follows the language.
 */
using meldefen.Localization;
using meldefen.Regiments.GameModes;
using UnityEngine;

namespace meldefen.Regiments.GUI.Tooltips
{
    public class SaveSlotTooltip : TooltipBase
    {
        private static SingletonAccessor<SaveSlotTooltip> sa = new SingletonAccessor<SaveSlotTooltip>(false);
        public static SaveSlotTooltip instance => sa.instance;

        // params
        public TMPro.TextMeshProUGUI text;
        public Color specialColor;

        public void Show(AdvancedRulesData advRules)
        {
            base.Show();

            // The string is assembled in full and assigned once at the end, so the text field
            // changes in one step.
            string output = "";

            // Header
            output += LocalizationManager.GetString("LS_Rules_Header").TagColor(specialColor) + "\n";

            // Only the Random card mode reads as yes; any other mode shows no.
            output += "  " + LocalizationManager.GetString("LS_Rules_Cards") + ": " + LocalizationManager.GetString(advRules.EventCardMode == eEventCardMode.Random ? "LS_Yes" : "LS_No") + "\n";
            output += "  " + LocalizationManager.GetString("LS_Rules_BadLuck") + ": " + LocalizationManager.GetString(advRules.BadLuck ? "LS_Yes" : "LS_No") + "\n";
            output += "  " + LocalizationManager.GetString("LS_Rules_LongPhases") + ": " + LocalizationManager.GetString(advRules.LongPhases ? "LS_Yes" : "LS_No") + "\n";
            output += "  " + LocalizationManager.GetString("LS_Rules_Damage") + ": " + LocalizationManager.GetString(advRules.HighLethality  ? "LS_Yes" : "LS_No") + "\n";

            output += "\n";

            // mods
            output += "  " + LocalizationManager.GetString("LS_Rules_ModAccuracy") + "  " + advRules.accuracyModifier.ToString("0.0") + "\n";
            output += "  " + LocalizationManager.GetString("LS_Rules_ModDamage") + "  " + advRules.damageModifier.ToString("0.0") + "\n";
            output += "  " + LocalizationManager.GetString("LS_Rules_ModIndirDmg") + "  " + advRules.indirDamageModifier.ToString("0.0") + "\n";
            output += "  " + LocalizationManager.GetString("LS_Rules_ModSupp") + "  " + advRules.suppressModifier.ToString("0.0") + "\n";
            output += "  " + LocalizationManager.GetString("LS_Rules_ModRange") + "  " + advRules.rangeModifier.ToString("0.0") + "\n";
            output += "  " + LocalizationManager.GetString("LS_Rules_ModSpeed") + "  " + advRules.speedModifer.ToString("0.0") + "\n";

            // Each call replaces the whole text, so nothing from an earlier save slot remains.
            this.text.text = output;
        }
    }
}
