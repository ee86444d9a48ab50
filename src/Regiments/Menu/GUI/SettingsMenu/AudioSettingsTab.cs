/*
 * Builds the audio page of the settings menu around an editable clone of the manager's audio
 * settings. OnSettingsInitialized clones SettingsManager.active.audioSettings and creates one row
 * per value. ValueChangeHandler copies every row into the clone, applies the clone at once as a
 * preview, raises AudioTabValuesChanged and marks the tab dirty. Apply hands the clone to the
 * manager and then re-clones from it. Discard re-clones and reapplies the stored values.
 * ResetDefaults commits defaults immediately.
 */
using meldefen.Regiments.Settings;
using UnityEngine;
using AudioSettings = meldefen.Regiments.Settings.AudioSettings;

namespace meldefen.Regiments.Menu.GUI.SettingsMenu
{
    public class AudioSettingsTab : AbstractSettingsTab
    {
        /// <summary>
        /// ReadBackSettings replaces this clone each time it runs, so a reference taken before
        /// Apply or Discard no longer matches what the controls edit.
        /// </summary>
        private AudioSettings liveSettings;

        private FloatController MasterVolume;
        private FloatController EffectsVolume;
        private FloatController VoiceVolume;
        private FloatController MusicVolume;
        private FloatController AmbientVolume;
        private FloatController RadioChatterVolume;
        private OptionsController KeepInBackground;

        protected override void OnSettingsInitialized()
        {
            liveSettings = ScriptableObject.CreateInstance<AudioSettings>();
            // Object.Instantiate yields a separate copy, so slider edits leave
            // SettingsManager.active.audioSettings untouched until Apply passes this copy to the
            // manager.
            liveSettings = Object.Instantiate(SettingsManager.active.audioSettings);

            CreateHeaderElement("LS_Settings_Audio_AudioVolumeOptions");
            // Every volume slider spans 0 to 2 and starts at the clone's current value.
            MasterVolume = CreateSliderElement("LS_Settings_Audio_Volume_Master", 0, 2, liveSettings.MasterVolume);
            EffectsVolume = CreateSliderElement("LS_Settings_Audio_Volume_Effects", 0, 2, liveSettings.EffectsVolume);
            VoiceVolume = CreateSliderElement("LS_Settings_Audio_Volume_VoiceReps", 0, 2, liveSettings.VoiceVolume);
            MusicVolume = CreateSliderElement("LS_Settings_Audio_Volume_Music", 0, 2, liveSettings.MusicVolume);
            AmbientVolume = CreateSliderElement("LS_Settings_Audio_Volume_Ambient", 0, 2, liveSettings.AmbientVolume);
            RadioChatterVolume = CreateSliderElement("LS_Settings_Audio_Volume_RadioChatter", 0, 2, liveSettings.RadioChatterVolume);
            // Yes/no rows map true to index 1 and false to 0; ValueChangeHandler and
            // RedrawSettings must keep that same mapping.
            KeepInBackground = CreateOptionsElement("LS_Settings_Audio_KeepInBackground", GetYesNoOptions(), liveSettings.KeepInBackground ? 1 : 0);
        }

        public override void ValueChangeHandler()
        {
            liveSettings.MasterVolume = MasterVolume.GetValue();
            liveSettings.EffectsVolume = EffectsVolume.GetValue();
            liveSettings.VoiceVolume = VoiceVolume.GetValue();
            liveSettings.MusicVolume = MusicVolume.GetValue();
            liveSettings.AmbientVolume = AmbientVolume.GetValue();
            liveSettings.RadioChatterVolume = RadioChatterVolume.GetValue();
            liveSettings.KeepInBackground = KeepInBackground.GetIndex() == 1;

            // Applying the clone here makes a change take effect right away, while hasChanges
            // records that the manager's stored settings still differ.
            liveSettings.Apply();

            SettingsManager.active.AudioTabValuesChanged?.Invoke();
            hasChanges = true;
        }

        public override void RedrawSettings()
        {
            MasterVolume.SetValue(liveSettings.MasterVolume);
            EffectsVolume.SetValue(liveSettings.EffectsVolume);
            VoiceVolume.SetValue(liveSettings.VoiceVolume);
            MusicVolume.SetValue(liveSettings.MusicVolume);
            AmbientVolume.SetValue(liveSettings.AmbientVolume);
            RadioChatterVolume.SetValue(liveSettings.RadioChatterVolume);
            KeepInBackground.SetIndex(liveSettings.KeepInBackground ? 1 : 0);
        }

        public override bool HasUnappliedChanges() => hasChanges;

        public override void Apply()
        {
            SettingsManager.active.ApplyAudioSettings(liveSettings);
            // Re-cloning after the manager applies makes the controls show whatever the manager
            // now holds.
            ReadBackSettings();
            hasChanges = false;
        }

        public override void Discard(bool reapplySettings = true)
        {
            if (reapplySettings)
            {
                // Reading back first means the manager is handed its own stored values, which
                // undoes the preview; with reapplySettings false only the flag is cleared and the
                // edited clone stays as it is.
                ReadBackSettings();
                SettingsManager.active.ApplyAudioSettings(liveSettings);
            }
            
            hasChanges = false;
        }

        protected override void ReadBackSettings()
        {
            liveSettings = Object.Instantiate(SettingsManager.active.audioSettings);
            RedrawSettings();
        }

        public override void ResetDefaults()
        {
            // Defaults are committed through Apply at once rather than left pending, so hasChanges
            // ends false.
            liveSettings.RestoreDefaults();
            Apply();
            RedrawSettings();
        }
    }
}
