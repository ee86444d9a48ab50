/*
 * Scene-wide singleton that gathers every rig from its UnitRiggingList entries and drives their
 * lifecycle. In play, OnEnable flattens the lists, sets texture mip discarding, initializes the
 * draw manager and unloads existing rig assets. Update waits until Steam is initialized, then
 * calls ReloadRigs once. ReloadRigs inits boid and air rigs, requests full mips for boid weapon
 * textures and resets each unit visual rig. On scene unload every unit visual rig is forced down
 * in readiness.
 */
using System.Linq;
using meldefen.Regiments.Aircraft;
using meldefen.Regiments.Dismounts.Rigging;
using meldefen.Regiments.InstancedDrawers;
using meldefen.Regiments.Steam;
using UnityEngine;
using System.Collections.Generic;

namespace meldefen.Regiments.Units.Rigging
{
	public class UnitRiggingManager : GlobalBehaviour
	{
		private static SingletonAccessor<UnitRiggingManager> _instance = new SingletonAccessor<UnitRiggingManager>(false); 
		public static UnitRiggingManager active => _instance.instance;
		
		public List<GameObject> boidWpnPrefabs;
		public List<UnitRiggingList> rigLists;

		protected List<UnitParameters> allParams;
		protected List<BoidVisualRig> boidRigs;
		protected List<AirUnitVisualRig> airRigs;
		
		public bool debug_DiscardUnusedMips = true;

		private bool preparedRigs = false;
		
		private void OnEnable()
		{
			if (!Application.isPlaying) return;
			allParams = rigLists.Select(l => l.allParams).ToFlatList();
			boidRigs = rigLists.Select(l => l.boidRigs).ToFlatList();
			airRigs = rigLists.Select(l => l.airRigs).ToFlatList();
			Texture.streamingTextureDiscardUnusedMips = debug_DiscardUnusedMips;
			DrawManager.active.LazyInit();
			// Calling OnDisable here unloads assets and clears wasPhysRigApplied, so each rig
			// starts from an unloaded state before ReloadRigs runs.
			OnDisable();
		}

		private void OnDisable()
		{
			foreach (var rig in allParams)
			{
				if (rig.visualRig == null) continue;
				rig.visualRig.UnloadAssets();
				rig.visualRig.wasPhysRigApplied = false;
			}
			foreach (var boidRig in boidRigs)
			{
				boidRig.UnloadAssets();
			}
		}

		private void Update()
		{
			// preparedRigs makes ReloadRigs run once, on the first frame Steam reports
			// initialized; until then the rigs stay uninitialized.
			if (!preparedRigs)
			{
				if (SteamManager.active.isInitialized)
				{
					ReloadRigs();
					preparedRigs = true;
				}
			}
			// Only land MPS rigs get this per-frame push, so their _AOWhiteMapMult field can be
			// tuned while playing without rebuilding materials.
			if (RENDERINGOVERRIDES.UPDATE_AO_WHITE_MULT)
			{
				foreach (var rig in allParams)
				{
					var landMPSRig = rig.visualRig as UnitLandMPSVisualRig;
					if (landMPSRig != null && landMPSRig.mainMatInstance != null)
						landMPSRig.mainMatInstance.SetFloat("_AOWhiteMapMult", landMPSRig._AOWhiteMapMult);
				}
			}
		}

		public void ReloadRigs()
		{
			foreach (var r in boidRigs)
			{
				r.Init();
			}
			foreach (var ar in airRigs)
			{
				ar.Init();
			}
			foreach (var prefab in boidWpnPrefabs)
			{
				// Materials come from each BoidPartRenderer's draw data, including renderers on
				// inactive children. The highest mip is requested for each of the three textures
				// that is a Texture2D.
				foreach (var bseRenderer in prefab.GetComponentsInChildren<BoidPartRenderer>(true).ToList()
					         .Select(r => r.drawData.material).ToList())
				{
					Texture2D albedo = bseRenderer.GetTexture("_Albedo") as Texture2D;
					Texture2D normal = bseRenderer.GetTexture("_Normal") as Texture2D;
					Texture2D mask = bseRenderer.GetTexture("_Mask") as Texture2D;

					if (albedo != null)
						RigUtils.RequestHighestMip(albedo);
					if (normal != null)
						RigUtils.RequestHighestMip(normal);
					if (mask != null)
						RigUtils.RequestHighestMip(mask);
				}
			}
			// Init discards existing templates if the rig was already prepared. Clearing
			// wasPhysRigApplied makes the next asset preparation bake physics again.
			foreach (var rig in allParams)
			{
				if (rig.visualRig == null) continue;
				rig.visualRig.Init();
				rig.visualRig.wasPhysRigApplied = false;
			}
		}

		protected override void OnSceneUnloaded()
		{
			base.OnSceneUnloaded();
			foreach (var rig in allParams)
			{
				if (rig.visualRig == null) continue;
				rig.visualRig.DegradeReadiness(true);
			}
		}
	}
}
