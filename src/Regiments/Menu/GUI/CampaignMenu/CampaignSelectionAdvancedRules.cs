/*
 * Builds the advanced-rules panel used when starting an operation and persists its settings. Awake
 * creates four toggles and six sliders under parentForElements, then restores their values from
 * PlayerPrefs. GetAdvRulesData saves the current values and packs them into an AdvancedRulesData.
 * RestoreDefaults resets every control and saves the reset values at once. dmgMode and the
 * modifier sliders are not declared in this class and come from AdvancedRulesPanelBase.
 */
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Settings;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class CampaignSelectionAdvancedRules : AdvancedRulesPanelBase
    {

        public static CampaignSelectionAdvancedRules active => ia.instance;
        private static SingletonAccessor<CampaignSelectionAdvancedRules> ia = new SingletonAccessor<CampaignSelectionAdvancedRules>(false);


        [HideInInspector]
        public ToggleController cardMode;
        [HideInInspector]
        public ToggleController badLuckMode;
        [HideInInspector]
        public ToggleController longPhasesMode;


        /// <summary>
        /// base.Awake runs first, before the prefabs and parent it may set up are used. LoadPrefs
        /// runs last, because it writes into controls that must already exist.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Elements are created in on-screen order, so this sequence sets the panel layout.
            longPhasesMode = SettingElementsUtils.CreateToggleElement(TogglePrefab, parentForElements, "LS_Rules_LongPhases", false, "LS_Rules_LongPhases_Tooltip");
            cardMode = SettingElementsUtils.CreateToggleElement(TogglePrefab, parentForElements, "LS_Rules_Cards", false, "LS_Rules_Cards_Tooltip");
            badLuckMode = SettingElementsUtils.CreateToggleElement(TogglePrefab, parentForElements, "LS_Rules_BadLuck", false, "LS_Rules_BadLuck_Tooltip");
            dmgMode = SettingElementsUtils.CreateToggleElement(TogglePrefab, parentForElements, "LS_Rules_Damage", false, "LS_Rules_Damage_Tooltip");

            modifier_Accuracy = SettingElementsUtils.CreateSliderElement(SliderPrefab, parentForElements, "LS_Rules_ModAccuracy", modLimitMin, modLimitMax, 1f, "LS_Rules_ModAccuracy_Tooltip");
            modifier_Dmg = SettingElementsUtils.CreateSliderElement(SliderPrefab, parentForElements, "LS_Rules_ModDamage", modLimitMin, modLimitMax, 1f, "LS_Rules_ModDamage_Tooltip");
            modifier_IndirDmg = SettingElementsUtils.CreateSliderElement(SliderPrefab, parentForElements, "LS_Rules_ModIndirDmg", modLimitMin, modLimitMax, 1f, "LS_Rules_ModIndirDmg_Tooltip");
            modifier_Supp = SettingElementsUtils.CreateSliderElement(SliderPrefab, parentForElements, "LS_Rules_ModSupp", modLimitMin, modLimitMax, 1f, "LS_Rules_ModSupp_Tooltip");
            modifier_Range = SettingElementsUtils.CreateSliderElement(SliderPrefab, parentForElements, "LS_Rules_ModRange", modLimitMin, modLimitMax, 1f, "LS_Rules_ModRange_Tooltip");
            // The speed slider is clamped to speedLimitMin and speedLimitMax, while the other five
            // modifiers share modLimitMin and modLimitMax.
            modifier_Speed = SettingElementsUtils.CreateSliderElement(SliderPrefab, parentForElements, "LS_Rules_ModSpeed", speedLimitMin, speedLimitMax, 1f, "LS_Rules_ModSpeed_Tooltip");

            LoadPrefs();
        }

        /// <summary>
        /// Saves before building the result, so every call also persists the player's current
        /// choices.
        /// </summary>
        public override AdvancedRulesData GetAdvRulesData()
        {
            SavePrefs();
            return new AdvancedRulesData()
            {
                HighLethality = dmgMode.GetValue(),
                EventCardMode = cardMode.GetValue() ? eEventCardMode.Random : eEventCardMode.Selectable,
                BadLuck = badLuckMode.GetValue(),
                LongPhases = longPhasesMode.GetValue(),
                accuracyModifier = modifier_Accuracy.GetValue(),
                damageModifier = modifier_Dmg.GetValue(),
                indirDamageModifier = modifier_IndirDmg.GetValue(),
                suppressModifier = modifier_Supp.GetValue(),
                rangeModifier = modifier_Range.GetValue(),
                speedModifer = modifier_Speed.GetValue(),
            };
        }

        /// <summary>
        /// Defaults are every toggle off and every modifier at 1. Saving afterwards makes the reset
        /// survive into the next session.
        /// </summary>
        protected override void RestoreDefaults()
        {
            cardMode.SetValue(false, true);
            badLuckMode.SetValue(false, true);
            dmgMode.SetValue(false, true);
            longPhasesMode.SetValue(false, true);

            modifier_Accuracy.SetValue(1);
            modifier_Dmg.SetValue(1);
            modifier_IndirDmg.SetValue(1);
            modifier_Supp.SetValue(1);
            modifier_Range.SetValue(1);
            modifier_Speed.SetValue(1);

            SavePrefs();
        }

        /// <summary>
        /// Toggles are stored as ints, and only a stored 1 reads as on. A missing key gives 0, so
        /// the toggle is off. Missing float keys fall back to 1, which matches the defaults in
        /// RestoreDefaults.
        /// </summary>
        protected override void LoadPrefs()
        {
            cardMode.SetValue(PlayerPrefs.GetInt(SettingsPrefKeys.AdvRules_Operations_RandomEvents, 0) == 1, true);
            badLuckMode.SetValue(PlayerPrefs.GetInt(SettingsPrefKeys.AdvRules_Operations_BadLuck, 0) == 1, true);
            dmgMode.SetValue(PlayerPrefs.GetInt(SettingsPrefKeys.AdvRules_Operations_HighLethality, 0) == 1, true);
            longPhasesMode.SetValue(PlayerPrefs.GetInt(SettingsPrefKeys.AdvRules_Operations_LongPhases, 0) == 1, true);

            modifier_Accuracy.SetValue(PlayerPrefs.GetFloat(SettingsPrefKeys.AdvRules_Operations_Accuracy, 1));
            modifier_Dmg.SetValue(PlayerPrefs.GetFloat(SettingsPrefKeys.AdvRules_Operations_Dmg, 1));
            modifier_IndirDmg.SetValue(PlayerPrefs.GetFloat(SettingsPrefKeys.AdvRules_Operations_IndirDmg, 1));
            modifier_Supp.SetValue(PlayerPrefs.GetFloat(SettingsPrefKeys.AdvRules_Operations_Supp, 1));
            modifier_Range.SetValue(PlayerPrefs.GetFloat(SettingsPrefKeys.AdvRules_Operations_Range, 1));
            modifier_Speed.SetValue(PlayerPrefs.GetFloat(SettingsPrefKeys.AdvRules_Operations_Speed, 1));
        }

        /// <summary>
        /// Uses the same keys as LoadPrefs and stores each toggle as 1 or 0. Changing a key here
        /// without changing it there would lose the saved setting.
        /// </summary>
        protected override void SavePrefs()
        {
            PlayerPrefs.SetInt(SettingsPrefKeys.AdvRules_Operations_RandomEvents, cardMode.GetValue() ? 1 : 0);
            PlayerPrefs.SetInt(SettingsPrefKeys.AdvRules_Operations_BadLuck, badLuckMode.GetValue() ? 1 : 0);
            PlayerPrefs.SetInt(SettingsPrefKeys.AdvRules_Operations_HighLethality, dmgMode.GetValue() ? 1 : 0);
            PlayerPrefs.SetInt(SettingsPrefKeys.AdvRules_Operations_LongPhases, longPhasesMode.GetValue() ? 1 : 0);

            PlayerPrefs.SetFloat(SettingsPrefKeys.AdvRules_Operations_Accuracy, modifier_Accuracy.GetValue());
            PlayerPrefs.SetFloat(SettingsPrefKeys.AdvRules_Operations_Dmg, modifier_Dmg.GetValue());
            PlayerPrefs.SetFloat(SettingsPrefKeys.AdvRules_Operations_IndirDmg, modifier_IndirDmg.GetValue());
            PlayerPrefs.SetFloat(SettingsPrefKeys.AdvRules_Operations_Supp, modifier_Supp.GetValue());
            PlayerPrefs.SetFloat(SettingsPrefKeys.AdvRules_Operations_Range, modifier_Range.GetValue());
            PlayerPrefs.SetFloat(SettingsPrefKeys.AdvRules_Operations_Speed, modifier_Speed.GetValue());
        }
    }
}
