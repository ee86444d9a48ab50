/*
 * Applies one AtmosphereParameters to the scene: skybox, sun light, ambient light, haze,
 * ambient-occlusion colour, colour correction, weather, cloud shadows and the global reflection
 * probe. On scene activation it caches the sun, haze context, camera and HBAO, and releases every
 * atmosphere's loaded sky data. It then applies the rendering override, or the map's active
 * atmosphere by index, or that atmosphere directly if it is not in the scene list. SetAtmo depends
 * on those cached references, and reading skyBoxData loads the sky data on first use. Scene
 * updates reapply the haze values, and loaded sky data is released on unload or disable.
 */
using meldefen.Regiments.Cameras;
using meldefen.Regiments.SceneManagement;

using DeepSky.Haze;

using HorizonBasedAmbientOcclusion;

using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

namespace meldefen.Regiments.Atmospehrics {
#pragma warning disable 0067
	public class StaticAtmosphereManager : SceneBehaviour {
		#region Properties
		public static StaticAtmosphereManager active => ia.instance;
		#endregion

		#region Data
		/// <summary>
		/// The active scene's atmosphere list; SetAtmo(int) indexes into it and the debug GUI steps
		/// through it.
		/// </summary>
		public List<AtmosphereParameters> atmoses {get; protected set;}

		public AtmosphereParameters currentAtmo { get; protected set;}
		/// <summary>
		/// Set to 0 by SetAtmo(AtmosphereParameters), even when that atmosphere is not in atmoses.
		/// </summary>
		public int currentIndex { get; protected set; }
		

		/// <summary>
		/// Used when no override is set and the current atmosphere has no primary colour-correction
		/// profile.
		/// </summary>
		public PostProcessProfile fallbackCCProfile;

		
		/// <summary>
		/// When on, SceneUpdate reapplies all the lighting and restarts the probe rebake on every
		/// update.
		/// </summary>
		public bool fastTesting;

		public bool updateTransients = true;
		#endregion

		#region Events
		/// <summary>
		/// Raised once the probe has been rendered and the exposure globals restored.
		/// </summary>
		public event System.Action GlobalReflProbeRebaked;
		#endregion

		#region Helpers
		//DSHaze
		Light sun;
		Transform sunTr;
		DS_HazeContextItem hazeContextItem;
		HBAO hbao;
		Transform mainCamTr;

		Vector2 bkpCloudTiling;
		Vector2 bkpCloudSpeed;
		#endregion


		#region Lifecycle
		#region LifeCycle
		protected override void OnSceneActivated() {
			base.OnSceneActivated();
			SettingsManager.active.VideoSettingsChanged += VideoSettingsChangedHandler;

			atmoses = MapLoadingController.active.activeScene.atmoses;

			// Clears any sky data still loaded on these assets, so skyBoxData loads afresh on its
			// next read.
			atmoses.ForEach(a => a.Release());

			sun = StructMarkerManager.GetGO(eStructureMarkers.MainSun).GetComponent<Light>();

			sunTr = sun.transform;

			hazeContextItem = FindObjectOfType<DS_HazeZone>().Context.GetItemAtIndex(0);
			mainCamTr = CameraMarkerManager.GetCamera(eCameraMarkers.Main).transform;
			hbao = mainCamTr.gameObject.GetComponentInChildren<HBAO>();

			// The haze view is switched off, but the haze context below is still written to.
			if(RENDERINGOVERRIDES.ULTRA_LOW_DEF) {
				FindObjectOfType<DS_HazeView>().enabled = false;
			}


			// The override comes first. Otherwise an atmosphere found in the list is applied by
			// index so currentIndex matches it, and one not in the list is applied directly.
			if(RENDERINGOVERRIDES.active.overrideAtmoParams != null)
				SetAtmo(RENDERINGOVERRIDES.active.overrideAtmoParams);
			else {
				var index = atmoses.IndexOf(MapLoadingController.active.activeAtmo);
				if(index == -1)
					SetAtmo(MapLoadingController.active.activeAtmo);
				else
					SetAtmo(index);
			}

			// Parents one random night or day prefab to the weather controller.
			if(MapLoadingController.active.activeScene.farscapeEffects != null) {
				WPUtils.Instantiate(
					(currentAtmo.isNight ? MapLoadingController.active.activeScene.farscapeEffects.nighttimePrefabs
					: MapLoadingController.active.activeScene.farscapeEffects.daytimePrefabs).GetRandom(),
						WeatherController.active.transform);
			}

			// Captured after the first SetAtmo, so these hold that atmosphere's cloud values.
			bkpCloudTiling = ScreenSpaceCloudShadow.active.cloudTiling;
			bkpCloudSpeed = ScreenSpaceCloudShadow.active.cloudWindSpeed;
		}

		protected override void OnSceneUnloading() {
			base.OnSceneUnloading();
			if(NullChecks.isNotNull(SettingsManager.active))
				SettingsManager.active.VideoSettingsChanged -= VideoSettingsChangedHandler;

			ReleaseAtmos();
		}
		/// <summary>
		/// Same cleanup as on unloading. Removing an absent handler from a C# event does nothing,
		/// and Release returns early when nothing is loaded.
		/// </summary>
		void OnDisable() {
			if(NullChecks.isNotNull(SettingsManager.active))
				SettingsManager.active.VideoSettingsChanged -= VideoSettingsChangedHandler;

			ReleaseAtmos();
		}
		#endregion

		/// <summary>
		/// Releases the current atmosphere first, since an override may not be in the list, then
		/// every non-null list entry.
		/// </summary>
		void ReleaseAtmos() {
			if(currentAtmo != null)
				currentAtmo.Release();

			if(!atmoses.IsNullOrEmpty())
				atmoses.Where(a => NullChecks.isNotNull(a)).ForEach(a => a.Release());
		}

		/// <summary>
		/// UpdateAthmosphere loads the sky data and lights the scene before weather and clouds are
		/// set. The probe rebake is started last so it captures the new lighting.
		/// </summary>
		public void SetAtmo(int index) {
			currentIndex = index;
			currentAtmo = atmoses[index];

			UpdateAthmosphere();
			UpdateTransients();

			WeatherController.active.Init(currentAtmo.weatherDataPrefabs);

			UpdateCloudTiling();

			UpdateReflProbe();
		}

		/// <summary>
		/// Same sequence as SetAtmo(int), for an atmosphere that need not be in atmoses.
		/// </summary>
		public void SetAtmo(AtmosphereParameters atmo) {
			currentIndex = 0;
			currentAtmo = atmo;

			UpdateAthmosphere();
			UpdateTransients();

			WeatherController.active.Init(currentAtmo.weatherDataPrefabs);

			UpdateCloudTiling();

			UpdateReflProbe();
		}

		protected override void SceneUpdate() {
			if(currentAtmo == null)
				return;

			if(updateTransients) {
				UpdateTransients();
			}

			if(fastTesting) {
				UpdateAthmosphere();
				UpdateReflProbe();
			}
		}

		/// <summary>
		/// The first read of currentAtmo.skyBoxData calls Prepare, which blocks until the
		/// Addressables load completes.
		/// </summary>
		void UpdateAthmosphere() {
			//update SkyBox
			RenderSettings.skybox = this.currentAtmo.skyBoxData.skyBoxMat;

			//update sun rot, color and intensity
			sunTr.rotation = Quaternion.Euler(currentAtmo.skyBoxData.sunRot.eulerAngles.x,
											   currentAtmo.skyBoxData.sunRot.eulerAngles.y,
											   currentAtmo.skyBoxData.sunRot.eulerAngles.z);

			// Alpha is forced to 1; this sun colour also feeds the HBAO and haze colours below.
			sun.color = ColorExtensions._SwitchAlpha(currentAtmo.skyBoxData.sunColor, 1f);
			sun.intensity = currentAtmo.skyBoxData.sunIntensity;
			sun.shadowStrength = currentAtmo.skyBoxData.shadowsStrength;

			// + ambient lighting
			RenderSettings.ambientMode = AmbientMode.Skybox;

			var ambientIntensity = currentAtmo.skyBoxData.ambientIntensity;

			// Values below 1 pass unchanged; from 1 up they are squeezed into 1 to 1.3, e.g. 2
			// gives Lerp(1, 1.3, 0.5) = 1.15, and 4 or more gives 1.3 because Lerp clamps.
			RenderSettings.ambientIntensity = ambientIntensity < 1 ? ambientIntensity : Mathf.Lerp(1, 1.3f, ambientIntensity / 4);

			// Refreshes environment lighting so the new skybox and ambient settings take effect.
			DynamicGI.UpdateEnvironment();

			// Uses the raw ambientIntensity, e.g. a white sun at 1 gives 0.05 on each channel,
			// alpha included.
			hbao.SetAoColor(this.sun.color * currentAtmo.skyBoxData.ambientIntensity / 20);

			hazeContextItem.m_FogLightColour = sun.color;
			hazeContextItem.m_FogAmbientColour = sun.color;

			UpdateCCProfile();
		}

		void VideoSettingsChangedHandler() {
			UpdateCCProfile();
		}

		/// <summary>
		/// Priority is the rendering override, then the atmosphere's profile (ColorCorr 0 selects
		/// the primary, any other value the alternative), then fallbackCCProfile. Runs on each
		/// atmosphere apply and on each video-settings change.
		/// </summary>
		void UpdateCCProfile() {
			if(RENDERINGOVERRIDES.active.overrideColorCorrProfile != null) {
				PPVolumeManager.active.colorCorrectionVolume.profile = RENDERINGOVERRIDES.active.overrideColorCorrProfile;
				return;
			}


			if(currentAtmo.colorCorrectionProfile != null) {
				PPVolumeManager.active.colorCorrectionVolume.profile =
					SettingsManager.active.videoSettings.ColorCorr == 0 ? currentAtmo.colorCorrectionProfile : currentAtmo.colorCorrectionProfile_Alt;
			} else
				PPVolumeManager.active.colorCorrectionVolume.profile = fallbackCCProfile;
		}

		/// <summary>
		/// Stopping a rebake midway also skips its restore of the exposure globals; the new run
		/// sets them again and restores them at its end.
		/// </summary>
		public void UpdateReflProbe() {
			StopAllCoroutines();
			StartCoroutine(ProbeRebakeCoroutine());
		}

		/// <summary>
		/// Raises two exposure shader globals, waits two frames, renders the probe, waits two more
		/// frames, then restores the globals before notifying listeners and refreshing environment
		/// lighting.
		/// </summary>
		IEnumerator ProbeRebakeCoroutine() {
			Shader.SetGlobalFloat("_HACK_ExposureReductionMult", 1.1f);
			Shader.SetGlobalFloat("_HACK_ExposureBakeAdd", 0.05f);

			yield return null;
			yield return null;
			GlobalReflProbeBaker.active.RebakeProbe();
			yield return null;
			yield return null;

			Shader.SetGlobalFloat("_HACK_ExposureReductionMult", 0.73f);
			Shader.SetGlobalFloat("_HACK_ExposureBakeAdd", 0f);

			GlobalReflProbeRebaked?.Invoke();
			DynamicGI.UpdateEnvironment();
		}

		/// <summary>
		/// Air scattering is halved, e.g. 0.25 becomes 0.125; both height falloffs are fixed here
		/// rather than read from the asset.
		/// </summary>
		void UpdateTransients() {
			hazeContextItem.m_AirDensityHeightFalloff = 0.005f;

			hazeContextItem.m_AirScatteringScale = currentAtmo.airScattering / 2;
			hazeContextItem.m_AirScatteringTint = currentAtmo.airScatteringTint;

			hazeContextItem.m_HazeDensityHeightFalloff = 0.0001f;
			hazeContextItem.m_HazeScatteringDirection = currentAtmo.hazeDirectionality;
			hazeContextItem.m_HazeScatteringScale = currentAtmo.hazeScattering;
		}

		/// <summary>
		/// Both axes use a base of 0.04 times the multiplier, e.g. a tiling multiplier of 2 gives
		/// (0.08, 0.08).
		/// </summary>
		void UpdateCloudTiling() {
			var cloudTilingMult = currentAtmo.cloudTilingMult;
			var cloudSpeedMult = currentAtmo.cloudSpeedMult;

			ScreenSpaceCloudShadow.active.cloudTiling = new Vector2(0.04f, 0.04f) * cloudTilingMult;
			ScreenSpaceCloudShadow.active.cloudWindSpeed = new Vector2(0.04f, 0.04f) * cloudSpeedMult;
		}
		#endregion

		#region Singleton
		static SceneSingletonAccessor<StaticAtmosphereManager> ia =
			new SceneSingletonAccessor<StaticAtmosphereManager>(false);
		#endregion
	}
}
