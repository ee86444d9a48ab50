/*
 * Keeps the shadow map resolution of the NGSS_Directional component on this object in step with
 * the video settings. It subscribes to SettingsManager's VideoSettingsChanged on scene setup and
 * unsubscribes when the scene unloads.
 */
namespace meldefen.Regiments.Settings
{
	/// <summary>
	/// NGSS settings updater.
	/// </summary>
	public class NGSSSettingsUpdater : SceneBehaviour
	{
		#region Private Fields
		private NGSS_Directional ngss;
		#endregion

		#region Regular Methods
		protected override void OnSceneSetUp()
		{
			base.OnSceneSetUp ();

			ngss = GetComponent<NGSS_Directional> ();

			// Force recompile
			ngss.enabled = false;
			ngss.enabled = true;

			SettingsManager.active.VideoSettingsChanged += SettingsChangedHandler;
			SettingsChangedHandler ();
		}

		protected override void OnSceneUnloading ()
		{
			base.OnSceneUnloading ();

			SettingsManager.active.VideoSettingsChanged -= SettingsChangedHandler;
		}

		private void SettingsChangedHandler()
		{
			ngss.NGSS_SHADOWS_RESOLUTION = GetNGSSQuality (SettingsManager.active.videoSettings.ShadowQuality);
		}

		private NGSS_Directional.ShadowMapResolution GetNGSSQuality(int quality)
		{
			if (RENDERINGOVERRIDES.active.MegaQualityNGSSShadows)
				return NGSS_Directional.ShadowMapResolution._8192;

			// ShadowQuality 1 gives 2048 and 2 gives 1024, while 0, 3 or any other value gives
			// 4096, the highest resolution short of the override.
			switch (quality) {
			case 1:
				return NGSS_Directional.ShadowMapResolution._2048;
			case 2:
				return NGSS_Directional.ShadowMapResolution._1024;
			default:
				return NGSS_Directional.ShadowMapResolution._4096;
			}
		}
		#endregion
	}
}
