/*
 * Visual rig for static units. The first upgrade from None builds everything: it instantiates the
 * addressable source mesh, adds extra parts, loads the main texture set and creates the main and
 * three decal materials. It then measures bounds, rigs a shared template and a dead copy, bakes
 * static physics once, runs the rendering riggers and destroys the temporary mesh objects. Later
 * upgrades and degrades only switch the main textures between highest and lowest mips and change
 * the readiness state. AddRigsComponents fits turret, cupola and gun elevation controllers plus a
 * fade prop onto each unit, and SpawnCrews attaches crew.
 */
using meldefen.Regiments.Dismounts.Rigging;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using meldefen.Regiments.InstancedDrawers;
using UnityEngine.AddressableAssets;

namespace meldefen.Regiments.Units.Rigging
{
	[CreateAssetMenu(menuName = "Rigs/UnitStaticVisualRig")]
	public class UnitStaticMPSVisualRig : UnitModelVisualRigBase
	{
		[Header("Material-related:")]
		public Material baseCamoMaterial;
		public Material baseDecalMaterial;
		private TextureSet mainSet;
		public TextureAssRefSet mainRefSet;
		[Space(3)]
		public GameObject propFadePrefab;
		[Space(3)]
		public GameObject trenchPrefab;
		public float trenchOffset;

		[Space(5)]
		public eMGMat mgSetTargetPart = eMGMat.ToMG;
		public ModelPart.eModelPart glassAttach;
		public eWeaponAttach gunAttachment;
		public eWeaponAttach mgAttachment = eWeaponAttach.ToCupola;
		public eWeaponAttach atgmAttachment;

		[Space(5)]
		public ModelPart.eModelPart decal1_Attachment;

		[Space(5)]
		public BoidVisualRig defaultCrewRig;
		public BoidVisualRig defaultNBCCrewRig;

		[HideInInspector]
		public Material mainMatInstance;
		[HideInInspector]
		public Material decal1MatInstance;
		[HideInInspector]
		public Material decal2MatInstance;
		[HideInInspector]
		public Material decal3MatInstance;

		public override bool isTurretScanAllowed => allowTurretScan;
		public bool allowTurretScan = true;
		public bool addGunElevation = true;
		public bool drawExtras = true;
		private List<ModelPart.eModelPart> DecalAttachList = new List<ModelPart.eModelPart>()
		{
			ModelPart.eModelPart.hull, 
			ModelPart.eModelPart.turret, 
			ModelPart.eModelPart.gun
		};

		/// <summary>
		/// Validation runs on every call, so a rig without a valid mesh key or main texture set
		/// throws even if it is already prepared. Assets are built only from None. Readiness then
		/// becomes InGame if it already was InGame or addedInGame is true, otherwise OnDisplay.
		/// Example: Cold with addedInGame false ends as OnDisplay.
		/// </summary>
		public override void UpgradeReadiness(bool addedInGame)
		{
			if (meshObjectARef == null || !meshObjectARef.RuntimeKeyIsValid())
				throw new UnityException("VisualRig Exception: " + name + " has no mesh defined");
			if (mainRefSet == null || !mainRefSet.isSet)
				throw new UnityException("VisualRig Exception: " + name + " has no main TexSet");
			if (readiness == eVisRigReadiness.None)
				try
				{
					PrepareAssets();
				}
				catch (System.Exception)
				{
					Debug.LogError("VisualRig Exception for " + name);
					// Logs the rig name, then rethrows with a bare throw so the original exception
					// and its stack are kept.
					throw;
				}
			UpgradeTextures();
			
			readiness = (readiness == eVisRigReadiness.InGame || addedInGame) ? eVisRigReadiness.InGame : eVisRigReadiness.OnDisplay;
		}

		/// <summary>
		/// Without forceHard an InGame rig is left untouched. Otherwise textures drop to their
		/// lowest mips and readiness becomes Cold, while None stays None; templates and materials
		/// are not destroyed here.
		/// </summary>
		public override void DegradeReadiness(bool forceHard)
		{
			if (!forceHard && readiness == eVisRigReadiness.InGame) return;
			DegradeTextures();
			readiness = (readiness == eVisRigReadiness.None) ? eVisRigReadiness.None : eVisRigReadiness.Cold;
		}

		/// <summary>
		/// The base forces a degrade first, then the main texture reference set is released.
		/// </summary>
		public override void UnloadAssets()
		{
			base.UnloadAssets();
			mainRefSet.Release();
		}
		
		public ModelPart.eModelPart decal2_Attachment = ModelPart.eModelPart.turret;
		public ModelPart.eModelPart decal3_Attachment = ModelPart.eModelPart.turret;

		/// <summary>
		/// Turret and cupola controllers are both added and linked. Gun elevation goes on the
		/// mantlet if one is found, otherwise on the gun, and is also requested for the MG part.
		/// The fade prop sits 1.5 units up and is scaled 16×9×22 in the unit's local space.
		/// </summary>
		public override void AddRigsComponents(UnitCore unitCore, UnitConstructor.UnitNexus nexus, ref List<UnitBaseClass> componentsToLink)
		{
			var unitTurretController = RigUtils.AddTurret<UnitLandTurretController>(unitCore.gameObject, ModelPart.eModelPart.turret);
			componentsToLink.Add(unitTurretController);
			var unitCupolaController = RigUtils.AddTurret<UnitLandTurretController>(unitCore.gameObject, ModelPart.eModelPart.cupola);
			componentsToLink.Add(unitCupolaController);
			if (addGunElevation)
			{
				var go = ModelPartMarker.FindGO(unitCore.gameObject, ModelPart.eModelPart.mantlet, true);
				if (go == null) go = ModelPartMarker.FindGO(unitCore.gameObject, ModelPart.eModelPart.gun, true);
				if (go != null) go.AddComponent<UnitGunElevation>();
				ModelPartMarker.AddComponent<UnitGunElevation>(unitCore.gameObject, ModelPart.eModelPart.MG, true);
				
			}
			GameObject prop = WPUtils.Instantiate(propFadePrefab, unitCore.transform, false);
			prop.transform.localPosition = new Vector3(0f, 1.5f, 0f);
			prop.transform.localScale = new Vector3(16, 9, 22);
		}

		/// <summary>
		/// Additive point rigs go on the template root or on its hull, depending on
		/// attachAdditivePointsToBase. A CrewModelPartLookup listing all CrewModelPartData children
		/// is added only when such rigs exist.
		/// </summary>
		private GameObject MakeSharedTemplate(string unitName, GameObject meshObj, Transform folder, StaticModelRigger rigger)
		{
			GameObject result = rigger.Rig(unitName, meshObj, this);
			result.transform.SetParent(folder);
			RigUtils.AddAdditivePointRigs(attachAdditivePointsToBase ? result : ModelPart.FindGO(ModelPart.hull, result), additivePointRigs, false);
			if (!additivePointRigs.IsNullOrEmpty())
				result.AddComponent<CrewModelPartLookup>().cmpds = result.GetComponentsInChildren<CrewModelPartData>().ToList();
			return result;
		}

		/// <summary>
		/// The dead template is a copy of the rigged template, renamed with "_Dead" and set to
		/// GLOBALS.LAYER_UNIT_ACTIVE_BIT_OFFSET. Physics is baked after this copy is made, so each
		/// template gets its own physics.
		/// </summary>
		private GameObject MakeDeadTemplate(GameObject template, GameObject meshObj, Transform folder)
		{
			GameObject result = Instantiate(template);
			result.name = template.name + "_Dead";
			result.transform.SetParent(folder);
			result.SetLayer(GLOBALS.LAYER_UNIT_ACTIVE_BIT_OFFSET, true);
			return result;
		}

		/// <summary>
		/// Each decal material is a separate copy of baseDecalMaterial, told apart only by
		/// _DecalType 0, 1 or 2 for the three decal slots.
		/// </summary>
		private void PrepareMaterials()
		{
			mainMatInstance = MakeDetailMaterial(baseCamoMaterial, mainSet, "_mainMat");
			decal1MatInstance = Object.Instantiate(baseDecalMaterial);
			decal1MatInstance.SetFloat("_DecalType", 0f);
			decal2MatInstance = Object.Instantiate(baseDecalMaterial);
			decal2MatInstance.SetFloat("_DecalType", 1f);
			decal3MatInstance = Object.Instantiate(baseDecalMaterial);
			decal3MatInstance.SetFloat("_DecalType", 2f);
		}

		/// <summary>
		/// Order matters here. mainSet must be loaded before PrepareMaterials reads it, and bounds
		/// are taken from the temporary mesh before rigging. The dead template is copied before
		/// physics is baked onto both. The source copy and temp mesh are destroyed at the end, so
		/// the rendering riggers must have finished with meshObject by then.
		/// </summary>
		private void PrepareAssets()
		{
			GameObject go = meshObjectARef.InstantiateSync(out _);
			if (go == null) throw new UnityException("Mesh Object reference is null for " + name);
			go.name = meshObjectARef.RuntimeKey + "_SourceCopy";
			// meshObject is a second copy of the instantiated source, so extra parts are added to
			// it rather than to go.
			meshObject = WPUtils.Instantiate(go);
			meshObject.name = meshObjectARef.RuntimeKey + "_Temp";
			RigUtils.AddExtraParts(meshObject, extraParts);

			mainSet = mainRefSet.LoadTextureSet();
			UpgradeTextures();
			PrepareMaterials();
			Transform folder = LazyInit.FindOrInitObjectByName("* Rigs").transform;
			StaticModelRigger rigger = new StaticModelRigger();
			UpdateBounds(meshObject);
			template = MakeSharedTemplate(name, meshObject, folder, rigger);
			deadTemplate = MakeDeadTemplate(template, meshObject, folder);

			// wasPhysRigApplied prevents a second bake; the manager clears it on reload and
			// unload.
			if (!wasPhysRigApplied)
			{
				physicsRig.AddRigsComponents(template, UnitParameters.eUnitArchetype.Static);
				physicsRig.AddRigsComponents(deadTemplate, UnitParameters.eUnitArchetype.Static);
				wasPhysRigApplied = true;
			}
			var renderingRigger = new StaticRenderingRigger(this, meshObject, template);
			renderingRigger.Rig();
			var deadRenderingRigger = new DeadLandRenderingRigger(mainMatInstance, meshObject, deadTemplate);
			deadRenderingRigger.Rig();

			if (meshHandle.IsValid()) UnityEngine.AddressableAssets.Addressables.Release(meshHandle);
			if (meshObject != null)
			{
				meshObjectARef.ReleaseInstance(meshObject);
				Destroy(meshObject);
				Destroy(go);
			}
		}

		/// <summary>
		/// Runs on every upgrade, so a degraded set returns to full mips.
		/// </summary>
		private void UpgradeTextures()
		{
			RigUtils.RequestHighestMip(mainSet);
		}

		private void DegradeTextures()
		{
			// This guard lets a degrade run on a rig whose textures were never loaded.
			if (mainSet == null || !mainSet.isSet) return;
			RigUtils.RequestLowestMip(mainSet);
		}

		/// <summary>
		/// Without a default crew rig no crew spawns, even when boidVisRig is given.
		/// </summary>
		public override void SpawnCrews(GameObject instance, BoidVisualRig boidVisRig = null)
		{
			if (defaultCrewRig == null) return;
			RigUtils.AddCrew(instance, boidVisRig == null ? defaultCrewRig : boidVisRig);
		}
	}
}
