/*
 * Stores the audio volumes and the background-audio flag, and moves them between fields and
 * PlayerPrefs. SaveToPrefs writes every field and flushes. LoadFromPrefs reads each one back
 * through the SettingsBase helpers. Apply hands the whole object to the active AudioVolumeManager
 * to update the mixer. RestoreDefaults resets the fields only, so a caller must still call Apply
 * and SaveToPrefs for the defaults to take effect and persist.
 */
using meldefen.Regiments.Audio;
using UnityEngine;

namespace meldefen.Regiments.Settings
{
    public class AudioSettings : SettingsBase
    {
        public float MasterVolume;
        public float EffectsVolume;
        public float VoiceVolume;
        public float MusicVolume;
        public float AmbientVolume;
        public float RadioChatterVolume;
        public bool KeepInBackground;

        public override void SaveToPrefs()
        {
            PlayerPrefs.SetFloat(SettingsPrefKeys.Audio_MasterVolume, MasterVolume);
            PlayerPrefs.SetFloat(SettingsPrefKeys.Audio_EffectsVolume, EffectsVolume);
            PlayerPrefs.SetFloat(SettingsPrefKeys.Audio_VoiceVolume, VoiceVolume);
            PlayerPrefs.SetFloat(SettingsPrefKeys.Audio_MusicVolume, MusicVolume);
            PlayerPrefs.SetFloat(SettingsPrefKeys.Audio_AmbientVolume, AmbientVolume);
            PlayerPrefs.SetFloat(SettingsPrefKeys.Audio_RadioChatterVolume, RadioChatterVolume);
            // PlayerPrefs has no bool setter, so the flag is stored as 1 or 0 and read back with
            // GetIntAsBool.
            PlayerPrefs.SetInt(SettingsPrefKeys.Audio_KeepInBackground, KeepInBackground? 1:0);
            // Flushes to disk now instead of relying on a later save.
            PlayerPrefs.Save();
        }

        public override void LoadFromPrefs()
        {
            // Every volume uses the same arguments 1, 0.1f and 2f, and the 1 matches the value
            // that RestoreDefaults assigns.
            MasterVolume = GetFloat(SettingsPrefKeys.Audio_MasterVolume, 1, 0.1f, 2f);
            EffectsVolume = GetFloat(SettingsPrefKeys.Audio_EffectsVolume, 1, 0.1f, 2f);
            VoiceVolume = GetFloat(SettingsPrefKeys.Audio_VoiceVolume, 1, 0.1f, 2f);
            MusicVolume = GetFloat(SettingsPrefKeys.Audio_MusicVolume, 1, 0.1f, 2f);
            AmbientVolume = GetFloat(SettingsPrefKeys.Audio_AmbientVolume, 1, 0.1f, 2f);
            RadioChatterVolume = GetFloat(SettingsPrefKeys.Audio_RadioChatterVolume, 1, 0.1f, 2f);
            KeepInBackground = GetIntAsBool(SettingsPrefKeys.Audio_KeepInBackground, true);
        }

        public override void Apply()
        {
            // Requires an active AudioVolumeManager in the scene.
            AudioVolumeManager.active.UpdateAudioMixer(this);
        }

        public override void RestoreDefaults()
        {
            MasterVolume = 1;
            EffectsVolume = 1;
            VoiceVolume = 1;
            MusicVolume = 1;
            AmbientVolume = 1;
            RadioChatterVolume = 1;
            KeepInBackground = true;
        }
    }
}
