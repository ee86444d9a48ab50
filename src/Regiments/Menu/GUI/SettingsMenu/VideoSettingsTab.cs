/*
 * Video settings tab. Its controls edit liveSettings, a copy of SettingsManager's stored video
 * settings. Every control change copies all values into that copy, applies it at once as a
 * preview, and marks the tab changed. Apply stores the copy through SettingsManager and re-reads
 * it. Discard re-reads the stored settings and re-applies them, which undoes the preview.
 * RedrawSettings pushes the copy back into the controls.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Regiments.Settings;
using meldefen.Localization;

namespace meldefen.Regiments.Menu.GUI.SettingsMenu
{
	public class VideoSettingsTab : AbstractSettingsTab
	{
		/// <summary>
		/// Working copy edited by the controls; it is replaced by a fresh copy of the stored
		/// settings on every read-back.
		/// </summary>
		VideoSettings liveSettings;

		OptionsController ResolutionsIndex;
		OptionsController DisplayIndex;
		OptionsController ScreenMode;
		OptionsController VSyncCount;
		FloatController FPSLimit;
		OptionsController LockCursorToWindow;

		FloatController BrightnessMult;
		FloatController ContrastMult;

		OptionsController LODLevel;
		OptionsController ShadowQuality;
		OptionsController AAQuality;
		OptionsController PPQuality;
        OptionsController ChromeAbb;
        OptionsController GrassQuality;
		OptionsController Bloom;
		OptionsController MotionBlur;
		OptionsController ColorCorr;

		protected List<DisplayInfo> displays = new List<DisplayInfo>();
		/// <summary>
		/// Set only when the display index differs from the previous value, and cleared again right
		/// after VideoTabValuesChanged is invoked.
		/// </summary>
		public bool hasDisplayChanged;

		private static SingletonAccessor<VideoSettingsTab> ia = new SingletonAccessor<VideoSettingsTab>();
		public static VideoSettingsTab active => ia.instance;

		protected override void OnSettingsInitialized()
		{
		
			liveSettings = ScriptableObject.CreateInstance<VideoSettings>();
			// A working copy, as ReadBackSettings makes: edits reach the stored settings only on Apply.
			liveSettings = Object.Instantiate(SettingsManager.active.videoSettings);

			CreateHeaderElement("LS_Settings_Video_ScreenOptions");

			var resOptions = GetResolutionOptions();
			// Clamps the saved index to the resolutions now offered. For example, a saved index of
			// 7 with 5 options becomes 4.
			var resIntex = Mathf.Min(liveSettings.ResolutionsIndex, resOptions.Count-1);
			ResolutionsIndex = CreateOptionsElement("LS_Settings_Video_Resolution", resOptions, resIntex);
			ScreenMode = CreateOptionsElement("LS_Settings_Video_ScreenMode", GetScreenModeOptions(), liveSettings.ScreenMode);
			DisplayIndex = CreateOptionsElement("LS_Settings_Video_DisplayID", GetDisplays(), liveSettings.DisplayIndex);
			VSyncCount = CreateOptionsElement("LS_Settings_Video_VerticalSync", GetVsyncOptions(), liveSettings.VSyncCount);
			FPSLimit = CreateSliderElement("LS_Settings_Video_FPSLimit", VideoSettings.minFPS, VideoSettings.maxFPS, liveSettings.FPSLimit, "", true);
			// The FPS limit slider is usable only while VSync is off (index 0).
			FPSLimit.SetInteractable(liveSettings.VSyncCount == 0);
			// Yes/no controls use index 1 for true and 0 for false; ValueChangeHandler reads them
			// back the same way.
			LockCursorToWindow = CreateOptionsElement("LS_Settings_Controls_LockCursor", GetYesNoOptions(), liveSettings.LockCursorToWindow? 1 : 0);
			BrightnessMult = CreateSliderElement("LS_Settings_Video_Brightness", 0.1f, 2.0f, liveSettings.BrightnessMult, "", false);
			ContrastMult = CreateSliderElement("LS_Settings_Video_Contrast", 0.1f, 2.0f, liveSettings.ContrastMult, "", false);

			CreateHeaderElement("LS_Settings_Video_QualityOptions");
			LODLevel = CreateOptionsElement("LS_Settings_Video_LOD", GetHighMedLowOptions(), liveSettings.LODLevel);
			ShadowQuality = CreateOptionsElement("LS_Settings_Video_ShadowQuality", GetHighMedLowOptions(), liveSettings.ShadowQuality);
			AAQuality = CreateOptionsElement("LS_Settings_Video_AntiAliasing", GetAAOptions(), liveSettings.AAQuality);
			PPQuality = CreateOptionsElement("LS_Settings_Video_PostProcessing", GetHighMedLowOptions(), liveSettings.PPQuality);
			GrassQuality = CreateOptionsElement("LS_Settings_Video_Grass", GetHighMedLowOptions(), liveSettings.GrassQuality);
			ChromeAbb = CreateOptionsElement("LS_Settings_Video_ChromeAbb", GetYesNoOptions(), liveSettings.ChromeAbb ? 1 : 0);
			Bloom = CreateOptionsElement("LS_Settings_Video_Bloom", GetHighLowNoOptions(), liveSettings.Bloom);
			MotionBlur = CreateOptionsElement("LS_Settings_Video_MotionBlur", GetYesNoOptions(), liveSettings.MotionBlur? 1 : 0);

			var ccOptions = new List<string>() { "LS_Standard", "LS_Alternative" };
			ColorCorr = CreateOptionsElement("LS_Settings_Video_ColorCorrection", ccOptions, liveSettings.ColorCorr);
		}

		/// <summary>
		/// Reads every control into liveSettings, so a single change re-captures all values.
		/// </summary>
		public override void ValueChangeHandler()
		{
			liveSettings.ResolutionsIndex = ResolutionsIndex.GetIndex();
		
			var newDisplay = DisplayIndex.GetIndex();
			if ( liveSettings.DisplayIndex != newDisplay )
				hasDisplayChanged = true;
			liveSettings.DisplayIndex = DisplayIndex.GetIndex();

			liveSettings.ScreenMode = ScreenMode.GetIndex();
			liveSettings.LockCursorToWindow = LockCursorToWindow.GetIndex() == 1;

			liveSettings.VSyncCount = VSyncCount.GetIndex();
			// The cast truncates the slider value, so 59.9 becomes 59.
			liveSettings.FPSLimit = (int)FPSLimit.GetValue();

			liveSettings.BrightnessMult = BrightnessMult.GetValue();
			liveSettings.ContrastMult = ContrastMult.GetValue();

			liveSettings.LODLevel = LODLevel.GetIndex();
			liveSettings.ShadowQuality = ShadowQuality.GetIndex();
			liveSettings.AAQuality = AAQuality.GetIndex();
			liveSettings.PPQuality = PPQuality.GetIndex();
            liveSettings.GrassQuality = GrassQuality.GetIndex();
			liveSettings.ChromeAbb = ChromeAbb.GetIndex() == 1;
			liveSettings.Bloom = Bloom.GetIndex();
			liveSettings.MotionBlur = MotionBlur.GetIndex() == 1;
			liveSettings.ColorCorr = ColorCorr.GetIndex();

			FPSLimit.SetInteractable(liveSettings.VSyncCount == 0);

			// Applies the copy as a live preview; the stored settings stay untouched until Apply.
			liveSettings.Apply();

			SettingsManager.active.VideoTabValuesChanged?.Invoke();
			hasDisplayChanged = false;
			hasChanges = true;
		}

		/// <summary>
		/// Rebuilds the resolution list and clamps the index as in initialization. Before
		/// initialization there is nothing to redraw.
		/// </summary>
		public void RedrawResolutions()
		{
			if (liveSettings == null)
				return;

            var resOptions = GetResolutionOptions();
            var resInt = Mathf.Min(liveSettings.ResolutionsIndex, resOptions.Count - 1);
            ResolutionsIndex.Init("LS_Settings_Video_Resolution", resOptions, resInt);
		}

		public override void RedrawSettings()
		{
			ResolutionsIndex.SetIndex(liveSettings.ResolutionsIndex);
			DisplayIndex.SetIndex(liveSettings.DisplayIndex);
			ScreenMode.SetIndex(liveSettings.ScreenMode);
			LockCursorToWindow.SetIndex(liveSettings.LockCursorToWindow ? 1 : 0);
			VSyncCount.SetIndex(liveSettings.VSyncCount);
			FPSLimit.SetValue(liveSettings.FPSLimit);
			FPSLimit.SetInteractable(liveSettings.VSyncCount == 0);

			BrightnessMult.SetValue(liveSettings.BrightnessMult);
			ContrastMult.SetValue(liveSettings.ContrastMult);
            LODLevel.SetIndex(liveSettings.LODLevel);
			ShadowQuality.SetIndex(liveSettings.ShadowQuality);
			AAQuality.SetIndex(liveSettings.AAQuality);
			PPQuality.SetIndex(liveSettings.PPQuality);
            GrassQuality.SetIndex(liveSettings.GrassQuality);
			ChromeAbb.SetIndex(liveSettings.ChromeAbb? 1 : 0);
			Bloom.SetIndex(liveSettings.Bloom);
			MotionBlur.SetIndex(liveSettings.MotionBlur? 1 : 0);
			ColorCorr.SetIndex(liveSettings.ColorCorr);

		}
		public override bool HasUnappliedChanges()
		{
			return hasChanges;
		}

		/// <summary>
		/// After storing, the copy is re-instantiated from the stored settings, so further edits
		/// again start from the saved state.
		/// </summary>
		public override void Apply()
		{
			SettingsManager.active.ApplyVideoSettings(liveSettings);
			ReadBackSettings();
			hasChanges = false;
		}

		/// <summary>
		/// With reapplySettings false, only the change flag is cleared and any previewed values
		/// remain in effect.
		/// </summary>
		public override void Discard(bool reapplySettings = true)
		{
			if (reapplySettings)
			{
				ReadBackSettings();
				SettingsManager.active.ApplyVideoSettings(liveSettings); 
			}
			hasChanges = false;
		}

		protected override void ReadBackSettings()
		{
			liveSettings = Object.Instantiate(SettingsManager.active.videoSettings);
			RedrawSettings();
		}

		/// <summary>
		/// Restores defaults on the working copy, then stores them at once through Apply; no
		/// confirmation is asked.
		/// </summary>
		public override void ResetDefaults()
		{
			liveSettings.RestoreDefaults();
			Apply();
			RedrawSettings();
		}

		List<string> GetResolutionOptions()
		{
			var res = new List<string>();
			// Each option's position matches the order of GetValidResolutions, which is what
			// ResolutionsIndex refers to.
			foreach( var resolution in VideoSettings.GetValidResolutions() )
				res.Add(resolution.ToString());
			return res;
		}

		List<string> GetScreenModeOptions()
		{
			return new List<string>() { "LS_Settings_Video_Fullscreen", "LS_Settings_Video_FullscreenWindow", "LS_Settings_Video_Windowed" };
		}

		List<string> GetFPSOptions()
		{
			return new List<string>(){"LS_None", "30", "60", "120", "144", "240"};
		}

		List<string> GetVsyncOptions()
		{
			return new List<string>() {"LS_Settings_Video_NoVSync", "LS_Settings_Video_VSync", "LS_Settings_Video_VSync2"};
		}

		List<string> GetDisplays()
		{
			VideoSettings.UpdateDisplays(displays, out _);
			var GUIdisplays = new List<string>();
			for(int i = 0; i < displays.Count; ++i)
			{
				var d = Display.displays[i];
				// Builds labels such as "LS_Settings_Video_Display 1 (1920x1080)" from each
				// display's system size.
				string s = "LS_Settings_Video_Display " + (i+1) + " (" + GetResolutionString(d.systemWidth, d.systemHeight) + ")";
				GUIdisplays.Add(s);
			}
			return GUIdisplays;
		}

		string GetResolutionString(int w, int h)
		{
			return $"{w}x{h }";
		}

		List<string> GetAAOptions()
		{
			// The order defines the stored AAQuality value: 0 is TAA, 1 SMAA, 2 FXAA and 3 none.
			return new List<string>() {"LS_Settings_Video_TAA", "LS_Settings_Video_SMAA", "LS_Settings_Video_FXAA", "LS_None"};
		}


	}
}
