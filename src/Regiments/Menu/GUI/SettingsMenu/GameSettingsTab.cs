/*
 * Builds the gameplay page of the settings menu around an editable clone of
 * SettingsManager.active.gameSettings. The page covers the language choice, icon and cursor sizes,
 * and several yes/no toggles. ValueChangeHandler copies the rows into the clone, applies it,
 * raises GameTabValuesChanged and marks the tab dirty. Apply, Discard and ResetDefaults follow the
 * same clone, apply and re-clone sequence as the other settings tabs. Update locks the
 * coalition-colors row whenever GameQueries.isInScene is true.
 */
using meldefen.Localization;
using meldefen.Regiments.Settings;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI.SettingsMenu
{
    public class GameSettingsTab : AbstractSettingsTab
    {
        private static SingletonAccessor<GameSettingsTab> ia = new SingletonAccessor<GameSettingsTab>();

        /// <summary>
        /// Static access point that returns whatever ia.instance holds.
        /// </summary>
        public static GameSettingsTab active => ia.instance;

        /// <summary>
        /// Private clone edited by the rows; ReadBackSettings swaps it for a new copy.
        /// </summary>
        GameSettings liveSettings;

        private OptionsController Language;
        private FloatController IconsSize;
        private FloatController CursorSize;
        private OptionsController UseCoalitionColors;
        private OptionsController SortPlatoons;
        private OptionsController CameraShake;
        private OptionsController ShowUnitNames;
        private OptionsController FloatingKillScore;

        /// <summary>
        /// The UseCoalitionColors row is non-interactive while GameQueries.isInScene is true and
        /// interactive otherwise. Since the test repeats on every call, the row follows the query
        /// without needing an event.
        /// </summary>
        void Update()
        {
            if (GameQueries.isInScene)
            {
                UseCoalitionColors.SetInteractable(false);
            }
            else
            {
                UseCoalitionColors.SetInteractable(true);
            }
        }

        protected override void OnSettingsInitialized()
        {
            liveSettings = ScriptableObject.CreateInstance<GameSettings>();
            liveSettings = Object.Instantiate(SettingsManager.active.gameSettings);

            CreateHeaderElement("LS_Settings_Game_GameplayOptions");
            // Language is an index into the list from LocalizationManager.GetLanguageKeys(); for
            // example, a stored value of 2 selects the third key. Reordering that list changes
            // which language a saved index means.
            Language = CreateOptionsElement("LS_Settings_Game_Language", LocalizationManager.GetLanguageKeys(), liveSettings.Language);
            // The icon size slider spans 0.5 to 1.5 and the cursor size slider spans 1 to 2.
            IconsSize = CreateSliderElement("LS_Settings_Game_IconSize", .5f, 1.5f, liveSettings.IconsSize);
            CursorSize = CreateSliderElement("LS_Settings_Game_CursorSize", 1f, 2f, liveSettings.CursorSize);
            // Yes/no rows map true to index 1 and false to 0.
            CameraShake = CreateOptionsElement("LS_Settings_Game_CameraShake", GetYesNoOptions(), liveSettings.CameraShake ? 1 : 0);
            ShowUnitNames = CreateOptionsElement("LS_Settings_Game_ShowUnitNames", GetYesNoOptions(), liveSettings.ShowUnitNames ? 1 : 0);
            FloatingKillScore = CreateOptionsElement("LS_Settings_Game_FloatingKillScore", GetYesNoOptions(), liveSettings.FloatingKillScore ? 1 : 0);
            UseCoalitionColors = CreateOptionsElement("LS_Settings_Game_SideSpecificColors", GetYesNoOptions(), liveSettings.UseCoalitionColors ? 1 : 0);
            SortPlatoons = CreateOptionsElement("LS_Settings_Game_SortPlatoons", GetYesNoOptions(), liveSettings.SortPlatoons ? 1 : 0);
        }

        public override void ValueChangeHandler()
        {
            // The selected option index is stored directly as the language value, with no lookup
            // of the key.
            liveSettings.Language = Language.GetIndex();
            liveSettings.CursorSize = CursorSize.GetValue();
            liveSettings.IconsSize = IconsSize.GetValue();
            liveSettings.UseCoalitionColors = UseCoalitionColors.GetIndex() == 1;
            liveSettings.SortPlatoons = SortPlatoons.GetIndex() == 1;
            liveSettings.CameraShake = CameraShake.GetIndex() == 1;
            liveSettings.ShowUnitNames = ShowUnitNames.GetIndex() == 1;
            liveSettings.FloatingKillScore = FloatingKillScore.GetIndex() == 1;

            // Applying the clone makes the edit take effect at once; hasChanges marks that the
            // manager still holds the old values.
            liveSettings.Apply();

            SettingsManager.active.GameTabValuesChanged?.Invoke();
            hasChanges = true;
        }

        public override void RedrawSettings()
        {
            Language.SetIndex(liveSettings.Language);
            CursorSize.SetValue(liveSettings.CursorSize);
            IconsSize.SetValue(liveSettings.IconsSize);
            UseCoalitionColors.SetIndex(liveSettings.UseCoalitionColors ? 1 : 0);
            SortPlatoons.SetIndex(liveSettings.SortPlatoons ? 1 : 0);
            CameraShake.SetIndex(liveSettings.CameraShake ? 1 : 0);
            ShowUnitNames.SetIndex(liveSettings.ShowUnitNames ? 1 : 0);
            FloatingKillScore.SetIndex(liveSettings.FloatingKillScore ? 1 : 0);
        }

        public override bool HasUnappliedChanges() => hasChanges;

        public override void Apply()
        {
            SettingsManager.active.ApplyGameSettings(liveSettings);
            ReadBackSettings();
            hasChanges = false;
        }

        /// <summary>
        /// With reapplySettings true, the tab reads back first and then applies, so the manager
        /// receives its own stored values and the edits are undone. With false, only the flag is
        /// cleared.
        /// </summary>
        public override void Discard(bool reapplySettings = true)
        {
            if (reapplySettings)
            {
                ReadBackSettings();
                SettingsManager.active.ApplyGameSettings(liveSettings);
            }
            
            hasChanges = false;
        }

        protected override void ReadBackSettings()
        {
            // A fresh copy replaces the clone, so earlier edits are dropped before RedrawSettings
            // shows the copied values.
            liveSettings = Object.Instantiate(SettingsManager.active.gameSettings);
            RedrawSettings();
        }

        public override void ResetDefaults()
        {
            // Defaults are committed through Apply straight away, so hasChanges ends false.
            liveSettings.RestoreDefaults();
            Apply();
            RedrawSettings();
        }
    }
}
