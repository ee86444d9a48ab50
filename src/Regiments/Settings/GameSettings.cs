using meldefen.Localization;
using meldefen.Regiments.GUI;
using UnityEngine;

namespace meldefen.Regiments.Settings
{
	/// <summary>
	/// Game settings class.
	/// </summary>
	public class GameSettings : SettingsBase
	{
		/// <summary>
		/// Language setting.
		/// </summary>
		public int Language;
		/// <summary>
		/// Controls the icons and the map markers size.
		/// </summary>
		public float IconsSize;
		/// <summary>
		/// Sets the cursor size.
		/// </summary>
		public float CursorSize;
		/// <summary>
		/// Sets whether "mouse sticky selection" should be used.
		/// </summary>
		public bool UseStickySelection;
		/// <summary>
		/// Sets whether to apply camera shake effects.
		/// </summary>
		public bool CameraShake;
		/// <summary>
		/// Sets whether to show unit names instead of callsigns.
		/// </summary>
		public bool ShowUnitNames;
		/// <summary>
		/// Sets whether to show kill score number.
		/// </summary>
		public bool FloatingKillScore;
		/// <summary>
		/// Sets whether to use coalition colors in the order GUI.
		/// </summary>
		public bool UseCoalitionColors;
		/// <summary>
		/// Sets whether to sort platoons by range from enemy.
		/// </summary>
		public bool SortPlatoons;

		/// <summary>
		/// Saves the settings to PlayerPrefs.
		/// </summary>
		public override void SaveToPrefs()
		{
			// The language index is stored as a plain int, so it has to stay in step with the
			// order of eLanguages or it will load a different language.
			PlayerPrefs.SetInt(SettingsPrefKeys.Language_Language, Language);
			PlayerPrefs.SetFloat(SettingsPrefKeys.Game_IconsSize, IconsSize);
			PlayerPrefs.SetFloat(SettingsPrefKeys.Game_CursorSize, CursorSize);
			PlayerPrefs.SetInt(SettingsPrefKeys.Game_CameraShake, CameraShake ? 1 : 0);
			PlayerPrefs.SetInt(SettingsPrefKeys.Game_ShowUnitNames, ShowUnitNames ? 1 : 0);
			PlayerPrefs.SetInt(SettingsPrefKeys.Game_FloatingKillScore, FloatingKillScore ? 1 : 0);
			PlayerPrefs.SetInt(SettingsPrefKeys.Game_UseCoalitionColors, UseCoalitionColors ? 1 : 0);
			PlayerPrefs.SetInt(SettingsPrefKeys.Game_SortPlatoons, SortPlatoons ? 1 : 0);

			// Writes to disk immediately, so a setting survives a crash even if the game never
			// exits cleanly.
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Loads settings from PlayerPrefs.
		/// </summary>
		public override void LoadFromPrefs()
		{
			// Sticky selection is not persisted, so it is always off after a load, whatever was
			// chosen earlier.
			UseStickySelection = false;
			IconsSize = GetFloat(SettingsPrefKeys.Game_IconsSize, 1.0f);
			CursorSize = GetFloat(SettingsPrefKeys.Game_CursorSize, 1.0f);
			CameraShake = GetIntAsBool(SettingsPrefKeys.Game_CameraShake, true);
			// Zero is both the first language and the fallback that Apply uses when a stored index
			// is rejected.
			Language = GetInt(SettingsPrefKeys.Language_Language, 0);
			ShowUnitNames = GetIntAsBool(SettingsPrefKeys.Game_ShowUnitNames, false);
			FloatingKillScore = GetIntAsBool(SettingsPrefKeys.Game_FloatingKillScore, true);
			UseCoalitionColors = GetIntAsBool(SettingsPrefKeys.Game_UseCoalitionColors, true);
			SortPlatoons = GetIntAsBool(SettingsPrefKeys.Game_SortPlatoons, true);
		}

		/// <summary>
		/// Applies the settings.
		/// </summary>
		public override void Apply()
		{
			// A stored index that is no longer valid falls back to 0 and overwrites the stored
			// value, so the bad index is not tried again on the next start.
			if (!LocalizationManager.active.TrySetLanguage((eLanguages)Language, false))
			{
				Language = 0;
				PlayerPrefs.SetInt(SettingsPrefKeys.Language_Language, 0);
			}

			// Only the cursor size is pushed here. Icon size and the toggles are only stored on
			// this object.
			CursorController.active.scale = CursorSize;
		}

		/// <summary>
		/// Restores the default settings.
		/// </summary>
		public override void RestoreDefaults()
		{
			// Language is left as it is, so restoring defaults does not change the current
			// language.
			IconsSize = 1.0f;
			CursorSize = 1.0f;
			UseStickySelection = false;
			CameraShake = true;
			ShowUnitNames = false;
			FloatingKillScore = true;
			UseCoalitionColors = true;
			SortPlatoons = true;
		}
	}
}
