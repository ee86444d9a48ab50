using System.Collections;
using System.Collections.Generic;
using meldefen.Regiments.GUI;
using meldefen.Regiments.Menu.GUI.SettingsMenu;
using UnityEngine;

namespace meldefen.Regiments.Settings
{
	/// <summary>
	/// Video settings.
	/// </summary>
	public class VideoSettings : SettingsBase
	{
		#region Serialized Settings
		/// <summary>
		/// Sets whether to lock the cursor to the game window.
		/// </summary>
		public bool LockCursorToWindow = true;

		/// <summary>
		/// Resolution index.
		/// </summary>
		public int ResolutionsIndex;
		/// <summary>
		/// Screen mode (fullscreen or not). Default is 1 (borderless).
		/// </summary>
		public int ScreenMode;
		/// <summary>
		/// Display index (for multi-monitored systems). Applies to window motion.
		/// </summary>
		public int DisplayIndex;
		/// <summary>
		/// The current display index (for multi-monitored systems).
		/// </summary>
		public int CurrentDisplayIndex;
		/// <summary>
		/// Sets the vertical synchornization, 0 is OFF, 1 is ON.
		/// </summary>
		public int VSyncCount;
		/// <summary>
		/// Sets a target FPS limit. Only applies if vsync is turned off.
		/// </summary>
		public int FPSLimit = 60;
		/// <summary>
		/// Brightness multiplier.
		/// </summary>
		public float BrightnessMult = 1f;
		/// <summary>
		/// Contrast multiplier.
		/// </summary>
		public float ContrastMult = 1f;

		/// <summary>
		/// Graphical LOD level. 0 is stock.
		/// </summary>
		public int LODLevel;
		/// <summary>
		/// Shadow drawing quality level.
		/// </summary>
		public int ShadowQuality;
		/// <summary>
		/// Anti-aliasing quality level.
		/// </summary>
		public int AAQuality;
		/// <summary>
		/// Post-processing quality level.
		/// </summary>
		public int PPQuality;
		/// <summary>
		/// Sets the grass draw distance quality level.
		/// </summary>
		public int GrassQuality;
		/// <summary>
		/// Sets whether to apply chromatic aberration effect.
		/// </summary>
		public bool ChromeAbb;
		/// <summary>
		/// Film grain strength.
		/// </summary>
		public int FilmGrain;
		/// <summary>
		/// Bloom strength.
		/// </summary>
		public int Bloom;
		/// <summary>
		/// Sets whether to apply motion blur effect.
		/// </summary>
		public bool MotionBlur;
		/// <summary>
		/// Sets whether to apply color correction.
		/// </summary>
		public int ColorCorr;

		/// <summary>
		/// A minimum allowed FPS limit.
		/// </summary>
		public const int minFPS = 30;
		/// <summary>
		/// A maximum allowed FPS limit.
		/// </summary>
		public const int maxFPS = 240;
		#endregion

		#region Public Fields
		/// <summary>
		/// Whether we are using TAA.
		/// </summary>
		public bool hasTAA
		{
			get {
				// AA quality 0 means TAA. The other levels are treated as non-TAA.
				return AAQuality == 0;
			}
		}
		#endregion

		#region Protected Fields
		/// <summary>
		/// Gets the current resolution.
		/// </summary>
		/// <value>The resolution.</value>
		public Resolution resolution { get; protected set; }

		/// <summary>
		/// A list of available displays for multi-monitored system.
		/// </summary>
		protected List<DisplayInfo> displays = new List<DisplayInfo> ();

		/// <summary>
		/// A flag to indicate this settings are currently being applied.
		/// </summary>
		protected bool isApplying;
		#endregion

		#region Serialization and Loading Methods
		public override void SaveToPrefs()
		{
			PlayerPrefs.SetInt (SettingsPrefKeys.Video_ResolutionsIndex, ResolutionsIndex);
			PlayerPrefs.SetInt (SettingsPrefKeys.Video_DisplayIndex, DisplayIndex);
			PlayerPrefs.SetInt (SettingsPrefKeys.Video_ScreenMode, ScreenMode);
			PlayerPrefs.SetInt (SettingsPrefKeys.Video_LockCursorToWindow, LockCursorToWindow ? 1 : 0);
			PlayerPrefs.SetInt (SettingsPrefKeys.Video_VSync, VSyncCount);
			// The FPS value goes under the newer key. The old index key is only read for
			// migration.
			PlayerPrefs.SetInt (SettingsPrefKeys.Video_FPSLimit_Float, FPSLimit);
			PlayerPrefs.SetFloat (SettingsPrefKeys.Video_Brightness, BrightnessMult);
			PlayerPrefs.SetFloat (SettingsPrefKeys.Video_Contrast, ContrastMult);
			PlayerPrefs.SetInt (SettingsPrefKeys.Video_LODLevel, LODLevel);
			PlayerPrefs.SetInt (SettingsPrefKeys.Video_ShadowQ, ShadowQuality);
			PlayerPrefs.SetInt (SettingsPrefKeys.Video_AAQ, AAQuality);
			PlayerPrefs.SetInt (SettingsPrefKeys.Video_PPQ, PPQuality);
			PlayerPrefs.SetInt (SettingsPrefKeys.Video_GrassDrawDistance, GrassQuality);
			PlayerPrefs.SetInt (SettingsPrefKeys.Video_ChromeAbb, ChromeAbb ? 1 : 0);
			PlayerPrefs.SetInt (SettingsPrefKeys.Video_FilmGrain, FilmGrain);
			PlayerPrefs.SetInt (SettingsPrefKeys.Video_Bloom, Bloom);
			PlayerPrefs.SetInt (SettingsPrefKeys.Video_MotionBlur, MotionBlur ? 1 : 0);
			PlayerPrefs.SetInt (SettingsPrefKeys.Video_ColorCorr, ColorCorr);
			PlayerPrefs.Save ();
		}

		public override void LoadFromPrefs()
		{
			// Get the displays
			int optimalIdx;
			// Displays must be gathered first, because the display index is clamped to their count
			// and defaults to the widest landscape monitor.
			UpdateDisplays (displays, out optimalIdx);

			// Get all valid resolutions
			ResolutionsIndex = GetInt (SettingsPrefKeys.Video_ResolutionsIndex, 0, 0, GetValidResolutions ().Count - 1);
			CurrentDisplayIndex = DisplayIndex = GetInt (SettingsPrefKeys.Video_DisplayIndex, optimalIdx, 0, displays.Count - 1);
			// The range goes up to 4, but GetScreenMode treats every value from 2 upward as
			// windowed.
			ScreenMode = GetInt (SettingsPrefKeys.Video_ScreenMode, (int)FullScreenMode.FullScreenWindow, 0, 4);
			LockCursorToWindow = GetInt (SettingsPrefKeys.Video_LockCursorToWindow, 1) == 1;
			VSyncCount = GetInt (SettingsPrefKeys.Video_VSync, 1, 0, 2);

			// Get the previous target FPS limit or convert from the old index setting
			int targetFPS = PlayerPrefs.GetInt (SettingsPrefKeys.Video_FPSLimit_Float, -1);
			// -1 means no value is stored under the new key, so the value is converted from the
			// old index key.
			if (targetFPS == -1)
			{
				int prevFPS = PlayerPrefs.GetInt (SettingsPrefKeys.Video_FPSLimit, 1);
				// Clamping the old index keeps the lookup below in range. For example, an old
				// index of 3 becomes 144 fps.
				prevFPS = Mathf.Clamp (prevFPS, 0, 4);
				int[] FPSToValueMap = { minFPS, 60, 120, 144, maxFPS};
				targetFPS = FPSToValueMap [prevFPS];
			}
			FPSLimit = Mathf.Clamp (targetFPS, minFPS, maxFPS);

			BrightnessMult = GetFloat (SettingsPrefKeys.Video_Brightness, 1.0f, 0.1f, 2.0f);
			ContrastMult = GetFloat (SettingsPrefKeys.Video_Contrast, 1.0f, 0.1f, 2.0f);
			// Clamped to the levels SelectLODMult supports.
			LODLevel = GetInt (SettingsPrefKeys.Video_LODLevel, 0, 0, 2);
			ShadowQuality = GetInt (SettingsPrefKeys.Video_ShadowQ, 0, 0, 3);
			AAQuality = GetInt (SettingsPrefKeys.Video_AAQ, 0, 0, 3);
			PPQuality = GetInt (SettingsPrefKeys.Video_PPQ, 0, 0, 3);
			GrassQuality = GetInt (SettingsPrefKeys.Video_GrassDrawDistance, 0, 0, 3);
			ChromeAbb = GetInt (SettingsPrefKeys.Video_ChromeAbb, 1) == 1;
			FilmGrain = GetInt (SettingsPrefKeys.Video_FilmGrain, 0, 0, 2);
			Bloom = GetInt (SettingsPrefKeys.Video_Bloom, 0, 0, 2);
			MotionBlur = GetInt (SettingsPrefKeys.Video_MotionBlur, 1) == 1;
			ColorCorr = GetInt (SettingsPrefKeys.Video_ColorCorr, 0, 0, 1);
		}
		#endregion

		#region Application Methods
		public override void Apply()
		{
			// A second Apply is ignored while the coroutine is still running, not queued. Changes
			// made meanwhile only take effect on the next Apply.
			if (isApplying) return; // Only one change at a time
			// Sync all displays to a single one
			PlayerPrefs.DeleteKey ("UnitySelectMonitor");

			MBCoroutineManager.active.StartCoroutine (VideoUpdate ());
		}

		public override void RestoreDefaults()
		{
			ResolutionsIndex = 0;
			// Throws if no valid resolution exists.
			resolution = GetValidResolutions () [ResolutionsIndex];
			DisplayIndex = 0;
			// 1 is borderless fullscreen, the same as the load default.
			ScreenMode = 1;
			LockCursorToWindow = true;
			VSyncCount = 1;
			FPSLimit = 60;
			BrightnessMult = 1.0f;
			ContrastMult = 1.0f;
			GrassQuality = 0;
			LODLevel = 0;
			GLOBALS.LODMult = SelectLODMult (LODLevel);
			Shader.SetGlobalFloat ("_LODMult", GLOBALS.LODMult);
			ShadowQuality = 0;
			AAQuality = 0;
			PPQuality = 0;
			ChromeAbb = true;
			// The default film grain here is 1, but a missing key loads as 0.
			FilmGrain = 1;
			Bloom = 0;
			MotionBlur = true;
			ColorCorr = 0;
		}
		#endregion

		#region Private Utility Methods
		/// <summary>
		/// Coroutine for updating video settings on-the-fly.
		/// </summary>
		/// <returns>The update.</returns>
		protected IEnumerator VideoUpdate()
		{
			isApplying = true;

			// Get and clamp the padding resolution index
			var resolutions = GetValidResolutions ();
			int idx = Mathf.Clamp (ResolutionsIndex, 0, resolutions.Count - 1);

			// Update the display if needed
			if (VideoSettingsTab.active.hasDisplayChanged) {
				// The requested resolution is captured before the move, so it can be matched again
				// on the new monitor.
				var prevRes = resolutions [idx];

				// Force window mode before moving it to another screen
				int temp;
				UpdateDisplays (displays, out temp);
				DisplayIndex = Mathf.Clamp (DisplayIndex, 0, displays.Count - 1);
				var di = displays [DisplayIndex];
				// Switches to windowed before moving, since the window is only moved in windowed
				// mode.
				Screen.SetResolution (di.width, di.height, FullScreenMode.Windowed);
				Debug.Log ("Moving window to " + di.name);

				// Move the window to an available port
				var pos = new Vector2Int (0, 0);
				var req = Screen.MoveMainWindowTo (ref di, pos);
				// Waits for the move to finish before restoring the fullscreen mode.
				while (!req.isDone)
					yield return null;

				// Set the resolution and the fullscreen mode again
				Screen.SetResolution (di.width, di.height, GetScreenMode (ScreenMode));
				CurrentDisplayIndex = DisplayIndex;

				// Wait a frame, then try to recover the resolution
				yield return null;
				var res = GetValidResolutions ();
				// The resolution list only reflects the new monitor a frame after the move. If
				// there is no exact width, height and refresh match, it falls back to the first,
				// highest, entry.
				var val = res.FindIndex (r => r.width == prevRes.width && r.height == prevRes.height && r.refreshRate == prevRes.refreshRate);
				if (val == -1) resolution = res [0];
				else resolution = res [val];
				Screen.SetResolution (resolution.width, resolution.height, GetScreenMode (ScreenMode), resolution.refreshRate);
			} else {
				// Get a new resolution
				resolution = resolutions [idx];

				// Apply a new resolution and other settings on-the-fly
				var screenMode = GetScreenMode (ScreenMode);
				// The chosen refresh rate is passed too, so it matches what the vsync updater
				// divides by.
				Screen.SetResolution (resolution.width, resolution.height, screenMode, resolution.refreshRate);
			}

			// Set VSync
			if (VSyncCount == 0)
				Application.targetFrameRate = FPSLimit;
			else
				Application.targetFrameRate = 144; // Never limit when using Vsync

			// Apply graphics quality levels
			GLOBALS.LODMult = SelectLODMult (LODLevel);
			Shader.SetGlobalFloat ("_LODMult", GLOBALS.LODMult);
			QualitySettings.masterTextureLimit = 0;
			QualitySettings.softParticles = true;

			// Lock the cursor to the game window
			Cursor.lockState = (Application.isEditor || !LockCursorToWindow) ? CursorLockMode.None : CursorLockMode.Confined;

			// Redraw the settings panel for it to update values
			VideoSettingsTab.active.RedrawResolutions ();

			// If anything above throws, this line is never reached and later Apply calls are
			// ignored.
			isApplying = false;
		}

		/// <summary>
		/// Gets a list of valid resolutions.
		/// </summary>
		/// <returns>The valid resolutions.</returns>
		public static List<Resolution> GetValidResolutions()
		{
			// List all valid resolutions
			List<Resolution> resolutions = new List<Resolution>();

			// Try to select only good resolutions
			for (int i = 0; i < Screen.resolutions.Length; i++)
			{
				Resolution r = Screen.resolutions[i];
				// Keeps only 1024x768 and larger, with refresh rates from 41 to 144 Hz.
				if (r.width >= 1024 && r.height >= 768 && r.refreshRate > 40 && r.refreshRate <= 144)
					resolutions.Add(r);
			}

			// Add lower resolutions if none have been found
			if (resolutions.Count == 0)
			{
				for (int i = 0; i < Screen.resolutions.Length; i++)
				{
					Resolution r = Screen.resolutions[i];
					// The fallback drops the refresh filter and lowers the size floor to 800x600.
					if (r.width >= 800 && r.height >= 600)
						resolutions.Add(r);
				}
			}

			// Bruh error
			if (resolutions.Count == 0)
				throw new System.Exception ("No valid resolutions found");

			// Reversed so the largest entry comes first, which makes index 0 the default highest
			// resolution.
			resolutions.Reverse();

			return resolutions;
		}

		/// <summary>
		/// Gets the screen mode by index.
		/// </summary>
		/// <returns>The screen mode.</returns>
		/// <param name="mode">Mode.</param>
		public static FullScreenMode GetScreenMode(int mode)
		{
			switch (mode)
			{
			// 0 - exclusive, 1 - borderless, 2 - windowed
			case 0: return FullScreenMode.ExclusiveFullScreen;
			case 1: return FullScreenMode.FullScreenWindow;
			// Any value other than 0 or 1 is windowed.
			default: return FullScreenMode.Windowed;
			}
		}

		/// <summary>
		/// Selects the LOD level from a preset map.
		/// </summary>
		/// <returns>The LOD level.</returns>
		/// <param name="LODLevel">LOD Level code.</param>
		private static float SelectLODMult(int LODLevel)
		{
			switch (LODLevel) {
			case 0:
				return 1;
			case 1:
				return 0.75f;
			case 2:
				return 0.45f;
			default:
				// Level 3 and above throw.
				throw new System.ArgumentException ();
			}
		}

		/// <summary>
		/// Updates the displays for multi-monitored systems.
		/// </summary>
		/// <param name="displays">Displays.</param>
		/// <param name="largestNonVertical">Largest non vertical.</param>
		public static void UpdateDisplays(List<DisplayInfo> displays, out int largestNonVertical)
		{
			// Init a displays list if not already
			if (displays == null)
				displays = new List<DisplayInfo>();
			
			// Get the display information for each port
			Screen.GetDisplayLayout (displays);

			bool fNonVert = false;
			largestNonVertical = -1;
			int maxWidth = 0;
			for (int i = 0; i < displays.Count; i++) {
				var di = displays [i];
				// Portrait monitors are skipped. On equal widths, the first one stays.
				if (di.width >= di.height && di.width > maxWidth) {
					largestNonVertical = i;
					maxWidth = di.width;
					fNonVert = true;
				}
			}

			// If every monitor is portrait, it falls back to display 0.
			if (!fNonVert)
				largestNonVertical = 0;

		}
		#endregion
	}
}
