/*
 * Holds the PlayerPrefs key strings under which GameSettings and VideoSettings save each option in
 * SaveToPrefs and read it back in LoadFromPrefs, where an absent key yields the loader's default.
 * PlayerPrefs stores under the string, not the field name, so editing a value leaves data saved
 * under the old text unread and that option returns to its default.
 */
namespace meldefen.Regiments.Settings
{
	/// <summary>
	/// Settings preference key representation.
	/// </summary>
	public static class SettingsPrefKeys
	{
		#region Video Settings
		/// <summary>
		/// Index into the list from VideoSettings.GetValidResolutions, which is filtered and
		/// reversed, so a saved index refers to that list as built on the current machine; on load
		/// it is clamped to 0 through the list's count minus one.
		/// </summary>
		public static string Video_ResolutionsIndex = "RegPref_Video_ResolutionsIndex";
		/// <summary>
		/// Loaded with the largest landscape display as default and clamped to the displays found,
		/// so a saved index past the last monitor becomes the last one.
		/// </summary>
		public static string Video_DisplayIndex = "RegPref_Video_DisplayIndex";
		/// <summary>
		/// Defaults to FullScreenMode.FullScreenWindow as an int, which is 1, and is clamped to 0
		/// through 4; GetScreenMode turns 0 into exclusive, 1 into borderless and every other value
		/// into windowed.
		/// </summary>
		public static string Video_ScreenMode = "RegPref_Video_ScreenMode";
		/// <summary>
		/// Clamped to 0 through 2 on load; the VSync updater divides the refresh rate by it, so 60
		/// Hz with 2 targets 30 frames per second, and 0 turns vsync off.
		/// </summary>
		public static string Video_VSync = "RegPref_Video_VSync";
		/// <summary>
		/// Older index form of the FPS limit, read only when the _Float key is absent: the index,
		/// default 1 and clamped to 0 through 4, picks from 30, 60, 120, 144 and 240, so a stored 3
		/// becomes 144.
		/// </summary>
		public static string Video_FPSLimit = "RegPref_Video_FPSLimit";
		/// <summary>
		/// The FPS limit is written here with SetInt and read with -1 marking an absent key; the
		/// value is then clamped to 30 through 240.
		/// </summary>
		public static string Video_FPSLimit_Float = "RegPref_Video_FPSLimit_Float";
		public static string Video_Brightness = "RegPref_Video_Brightness";
		public static string Video_Contrast = "RegPref_Video_Contrast";
		/// <summary>
		/// Level 0, 1 or 2 becomes a LOD multiplier of 1, 0.75 or 0.45, which is also sent to
		/// shaders as _LODMult.
		/// </summary>
		public static string Video_LODLevel = "RegPref_Video_LODLevel";
		/// <summary>
		/// Clamped to 0 through 3; NGSSSettingsUpdater reads the loaded value to pick the shadow
		/// map resolution.
		/// </summary>
		public static string Video_ShadowQ = "RegPref_Video_ShadowQuality";
		public static string Video_TextureQ = "RegPref_Video_TextureQuality";
		public static string Video_AAQ = "RegPref_Video_AAQuality";
		public static string Video_PPQ = "RegPref_Video_PPQuality";
		public static string Video_GrassDrawDistance = "RegPref_Video_GrassDist";
		/// <summary>
		/// Chromatic aberration and motion blur are stored as 1 or 0 and read back as true only for
		/// exactly 1, with 1 as the default when absent.
		/// </summary>
		public static string Video_ChromeAbb = "RegPref_Video_ChromeAbb";
		public static string Video_FilmGrain = "RegPref_Video_FilmGrain";
		public static string Video_Bloom = "RegPref_Video_Bloom";
		public static string Video_MotionBlur = "RegPref_Video_MotionBlur";
		public static string Video_ColorCorr = "RegPref_Video_ColorCorr";
		#endregion

		#region Audio Settings
		public static string Audio_MasterVolume = "RegPref_Audio_MasterVolume";
		public static string Audio_EffectsVolume = "RegPref_Audio_EffectsVolume";
		public static string Audio_VoiceVolume = "RegPref_Audio_VoiceVolume";
		public static string Audio_MusicVolume = "RegPref_Audio_MusicVolume";
		public static string Audio_AmbientVolume = "RegPref_Audio_AmbientVolume";
		public static string Audio_RadioChatterVolume = "RegPref_Audio_RadioChatterVolume";
		public static string Audio_KeepInBackground = "RegPref_Audio_KeepInBackground";
		#endregion

		#region Game Settings
		public static string Game_IconsSize = "RegPref_Game_IconsSize";
		public static string Game_CursorSize = "RegPref_Game_CursorSize";
		public static string Game_StickySelection = "RegPref_Game_StickySelection";
		public static string Game_PauseOnStart = "RegPref_Game_PauseOnStart";
		/// <summary>
		/// The Game_ flag keys are written as 1 or 0; GetIntAsBool reads them with -1 as absent, so
		/// any stored value other than 0 or 1 yields the loader's default.
		/// </summary>
		public static string Game_CameraShake = "RegPref_Game_CameraShake";
		public static string Game_ShowUnitNames = "RegPref_Game_ShowUnitNames";
		public static string Game_FloatingKillScore = "RegPref_Game_FloatingKillScore";
		public static string Game_UseCoalitionColors = "RegPref_Game_UseCoalitionColors";
		public static string Game_SortPlatoons = "RegPref_Game_SortPlatoons";
		#endregion

		#region Controls Settings
		public static string Video_LockCursorToWindow = "RegPref_Controls_LockCursorToWindow";

		public static string Controls_ZoomSpeed = "RegPref_Controls_ZoomSensitivity";
		public static string Controls_MouseScrollSpeed = "RegPref_Controls_MouseScrollSpeed";
		public static string Controls_KeyScrollSpeed = "RegPref_Controls_KeyScrollSpeed";
		public static string Controls_RotationSpeed = "RegPref_Controls_RotationSpeed";
		public static string Controls_CamFOV = "RegPref_Controls_CameraFOV";
		public static string Controls_CameraEdgeScrolling = "RegPref_Controls_CameraEdgeScrolling";
		public static string Controls_CameraStyle = "RegPref_Controls_CameraStyle";
		public static string Controls_CameraInvertY = "RegPref_Controls_CameraInvertY";
		public static string Controls_RetreatOnDoubleTap = "RegPref_Controls_RetreatOnDoubleTap";

		public static string Controls_Hotkey_CamForward = "RegPref_Controls_Hotkey_CamForward";
		public static string Controls_Hotkey_CamBackward = "RegPref_Controls_Hotkey_CamBackward";
		public static string Controls_Hotkey_CamLeft = "RegPref_Controls_Hotkey_CamLeft";
		public static string Controls_Hotkey_CamRight = "RegPref_Controls_Hotkey_CamRight";
		public static string Controls_Hotkey_CamUp = "RegPref_Controls_Hotkey_CamUp";
		public static string Controls_Hotkey_CamDown = "RegPref_Controls_Hotkey_CamDown";
		public static string Controls_Hotkey_CamRotLeft = "RegPref_Controls_Hotkey_CamRotLeft";
		public static string Controls_Hotkey_CamRotRight = "RegPref_Controls_Hotkey_CamRotRight";
		public static string Controls_Hotkey_CamRotation = "RegPref_Controls_Hotkey_CamRotation";
		public static string Controls_Hotkey_CamRotation2 = "RegPref_Controls_Hotkey_CamRotation2";
		public static string Controls_Hotkey_CamMove = "RegPref_Controls_Hotkey_CamMove";
		public static string Controls_Hotkey_FreeCamForward = "RegPref_Controls_Hotkey_FreeCamForward";
		public static string Controls_Hotkey_FreeCamBackward = "RegPref_Controls_Hotkey_FreeCamBackward";
		public static string Controls_Hotkey_FreeCamLeft = "RegPref_Controls_Hotkey_FreeCamLeft";
		public static string Controls_Hotkey_FreeCamRight = "RegPref_Controls_Hotkey_FreeCamRight";
		public static string Controls_Hotkey_FreeCamRotLeft = "RegPref_Controls_Hotkey_FreeCamRotLeft";
		public static string Controls_Hotkey_FreeCamRotRight = "RegPref_Controls_Hotkey_FreeCamRotRight";
		public static string Controls_Hotkey_CamModeChange = "RegPref_Controls_Hotkey_CamModeChange";

		public static string Controls_Hotkey_Pause = "RegPref_Controls_Hotkey_Pause";

		public static string Controls_Hotkey_Stop = "RegPref_Controls_Hotkey_Stop";
		public static string Controls_Hotkey_Reverse = "RegPref_Controls_Hotkey_Reverse";
		public static string Controls_Hotkey_FastMove = "RegPref_Controls_Hotkey_FastMove";
		public static string Controls_Hotkey_Retreat = "RegPref_Controls_Hotkey_Retreat";
		public static string Controls_Hotkey_SwitchMode = "RegPref_Controls_Hotkey_SwitchMode";
		public static string Controls_Hotkey_Rotate = "RegPref_Controls_Hotkey_Rotate";
		public static string Controls_Hotkey_LOSTool = "RegPref_Controls_Hotkey_LOSTool";

		public static string Controls_Hotkey_Attack = "RegPref_Controls_Hotkey_Attack";
		public static string Controls_Hotkey_FireMode = "RegPref_Controls_Hotkey_FireMode";
		public static string Controls_Hotkey_ArtyAttack = "RegPref_Controls_Hotkey_ArtyAttack";
		public static string Controls_Hotkey_OpenTFShop = "RegPref_Controls_Hotkey_OpenTFShop";

		public static string Controls_Hotkey_AltMode = "RegPref_Controls_Hotkey_AltMode";

		public static string Controls_Hotkey_ToggleGUI = "RegPref_Controls_Hotkey_ToggleGUI";
		public static string Controls_Hotkey_ToggleCursor = "RegPref_Controls_Hotkey_ToggleCursor";
		#endregion

		#region Skirmish Settings
		public static string Skirmish_LastGameMode = "RegPref_Skirmish_LastGameMode_1";
		public static string Skirmish_LastMap = "RegPref_Skirmish_LastMap";
		#endregion

		#region Language Settings
		/// <summary>
		/// GameSettings stores the language as an int here; if the localization manager rejects it
		/// in Apply, both the field and this key are reset to 0.
		/// </summary>
		public static string Language_Language = "RegPref_Language";
		#endregion

		#region Saves
		/// <summary>
		/// This key and the hint keys below use prefixes other than RegPref_, so matching keys on
		/// RegPref_ alone misses them.
		/// </summary>
		public static string Saves_LegacyFilesMoved = "RegUtils_Saves_LegacyFilesMoved";
		#endregion

		#region Hints
		public static string Hints_PhasesHint_Count = "RegHints_Phases_Hint_Count";
		public static string Hints_StageExitHint_Count = "RegHints_StageExit_Hint_Count";
		public static string Hints_StageExitHint_Def_Count = "RegHints_StageExit_Def_Hint_Count";
		#endregion

		#region Advanced Rules
		public static string AdvRules_Skirmish_HighLethality = "RegPref_AdvRules_Skirmish_HighLethality";
		public static string AdvRules_Skirmish_Accuracy = "RegPref_AdvRules_Skirmish_Accuracy";
		/// <summary>
		/// The stored text ends in Dg while the field and its Operations counterpart say Dmg;
		/// lookups go by this text, so it must stay as it is for saved values to be found.
		/// </summary>
		public static string AdvRules_Skirmish_Dmg = "RegPref_AdvRules_Skirmish_Dg";
		public static string AdvRules_Skirmish_IndirDmg = "RegPref_AdvRules_Skirmish_IndirDmg";
		public static string AdvRules_Skirmish_Supp = "RegPref_AdvRules_Skirmish_Supp";
		public static string AdvRules_Skirmish_Range = "RegPref_AdvRules_Skirmish_Range";
		public static string AdvRules_Skirmish_Speed = "RegPref_AdvRules_Skirmish_Speed";

		public static string AdvRules_Operations_HighLethality = "RegPref_AdvRules_Operations_HighLethality";
		public static string AdvRules_Operations_BadLuck = "RegPref_AdvRules_Operations_BadLuck";
		public static string AdvRules_Operations_RandomEvents = "RegPref_AdvRules_Operations_RandomEvents";
		public static string AdvRules_Operations_LongPhases = "RegPref_AdvRules_Operations_LongPhases";
		public static string AdvRules_Operations_Accuracy = "RegPref_AdvRules_Operations_Accuracy";
		public static string AdvRules_Operations_Dmg = "RegPref_AdvRules_Operations_Dmg";
		public static string AdvRules_Operations_IndirDmg = "RegPref_AdvRules_Operations_IndirDmg";
		public static string AdvRules_Operations_Supp = "RegPref_AdvRules_Operations_Supp";
		public static string AdvRules_Operations_Range = "RegPref_AdvRules_Operations_Range";
		public static string AdvRules_Operations_Speed = "RegPref_AdvRules_Operations_Speed";
		#endregion
	}
}
