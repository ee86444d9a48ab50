/*
 * Loads a map for a cinematic, using a CinePreset for atmosphere, time scale, GUI mode and prefabs
 * to spawn. Load hooks MapLoadingController's setup and activation events, and each handler
 * unhooks itself after one call. On activation the handler can switch on debug and rendering
 * overrides. On setup a coroutine applies the preset with short delays and finally tells
 * CineLoadingManager that the cine scene is loaded, which is what path movers wait for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using meldefen.Localization;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.InstancedDrawers;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.Cameras.Cinematics
{
	public class CineDebugLoader : DebugMapLoaderBase
	{
		public override void Load()
		{
			// Subscribing before LoadMap means events raised from within the load still reach the
			// handlers.
			MapLoadingController.SceneSetUp += this.SceneSetupHandler;
			MapLoadingController.SceneActivated += this.SceneActivatedHandler;
			MapLoadingController.active.LoadMap(this.mapDescriptor, this.gmParameters, this.gmSetup, this.cinePreset.atmo);
		}

		private void RenameSelf()
		{
			base.gameObject.name = this.mapDescriptor.internalName;
		}

		private void SceneActivatedHandler()
		{
			MapLoadingController.SceneActivated -= this.SceneActivatedHandler;
			// Enables enemy selection, all presentations, free and instant TAs, top-quality
			// shadows, forced LOD0 and doubled map prop LOD distance.
			if (this.ApplyCinematicOverrides)
			{
				GLOBALOVERRIDES.active.AllowEnemySelection = true;
				GLOBALOVERRIDES.active.SeeAllPresentations = true;
				GLOBALOVERRIDES.active.FreeTAs = true;
				GLOBALOVERRIDES.active.InstantTAs = true;
				RENDERINGOVERRIDES.active.MegaQualityNGSSShadows = true;
				RENDERINGOVERRIDES.active.ForceLODLevel = true;
				RENDERINGOVERRIDES.active.lodLevel = eUPRLODFlags.LOD0;
				RENDERINGOVERRIDES.active.MapPropLODDistanceMult = 2f;
			}
		}

		private void SceneSetupHandler()
		{
			MapLoadingController.SceneSetUp -= this.SceneSetupHandler;
			base.StartCoroutine(this.DelayedStart());
		}

		private IEnumerator DelayedStart()
		{
			// Waits 0.3 s after scene setup before applying the preset.
			yield return new WaitForSeconds(0.3f);
			TimeScaleController.active.customTimeScale = this.cinePreset.timeScale;
			if (this.cinePreset.guiMode != ToggleGUIUserAction.eGUIToggleModes.All)
			{
				ToggleGUIUserAction.active.ApplyMode(this.cinePreset.guiMode);
			}
			if (this.cinePreset.spawnersPrefab != null)
			{
				UnityEngine.Object.Instantiate<GameObject>(this.cinePreset.spawnersPrefab);
			}
			// One frame passes between creating the spawners and the scenario prefab, giving the
			// spawners' Start methods a chance to run first.
			yield return null;
			if (this.cinePreset.cineScenarioPrefab != null)
			{
				UnityEngine.Object.Instantiate<GameObject>(this.cinePreset.cineScenarioPrefab);
			}
			yield return new WaitForSeconds(0.3f);
			// Final step: raises CineSceneLoaded, which CineByPathMover instances wait on before
			// they start moving.
			CineLoadingManager.active.OnCineSceneLoaded();
			yield break;
		}

		public string hint;

		public MapDescriptor mapDescriptor;

		public DevGameModeParameters gmParameters;

		public DevGameModeSetup gmSetup;

		public CinePreset cinePreset;

		public bool ApplyCinematicOverrides;
	}
}
