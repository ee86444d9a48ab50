/*
 * Shared base for mesh-driven unit visual rigs. It holds the material settings, the addressable
 * source mesh and the extra parts, and gives derived rigs two helpers. MakeDetailMaterial clones a
 * base material and fills in a texture set plus the camo and multiplier floats. UpdateBounds
 * records the renderer bounds of the hull, and of the turret or, failing that, the cupola, from a
 * source model.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.InstancedDrawers;
using UnityEngine.AddressableAssets;

namespace meldefen.Regiments.Units.Rigging
{
	public abstract class UnitModelVisualRigBase : UnitVisualRigBase
	{
		[Space(10)][Header("Material-related:")]
		public Material glassMaterial;
		public Material outlineMaterial;
		public bool attachAdditivePointsToBase = true;
		[Space(3)]
		public bool makeCamo = true;
		public float _AlbedoMult = 1f;
		public float _AOWhiteMapMult = 1f;
		/// <summary>
		/// Property IDs are resolved once per instance, so each SetTexture or SetFloat call in
		/// MakeDetailMaterial avoids a string lookup.
		/// </summary>
		private int albedoID = Shader.PropertyToID("_Albedo");
		private int normalID = Shader.PropertyToID("_Normal");
		private int maskID = Shader.PropertyToID("_Mask");
		private int doCamoID = Shader.PropertyToID("_MakeCamo");
		private int albedoMultID = Shader.PropertyToID("_AlbedoMult");
		private int aoMultID = Shader.PropertyToID("_AOWhiteMapMult");
		
		[Space(10)][Header("Source Mesh:")]
		public AssetReference meshObjectARef;
		public GameObject meshObject;
		protected UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<GameObject> meshHandle;
		[Space(5)]
		public List<ExtraInputPartRecord> extraParts;
		[System.Serializable]
		public struct ExtraInputPartRecord { [Space(3)] public GameObject part; public string renameTo; }

		public enum eMGMat
		{
			ToMG,
			ToGun,
			ToATGM,
			ToGunNTurret,
			ToCoax,
			ToMG_2
		}
		public enum eWeaponAttach
		{
			ToTurret,
			ToCupola,
			Ignore,
			ToHull,
			ToGun,
			ToCupola_2
		}

		public List<GameObject> extraPostRiggingParts;
		[Space(5)]
		public List<GameObject> additivePointRigs;
		
		[HideInInspector]
		public Bounds hullBounds;
		[HideInInspector]
		public Bounds turretBounds;

		/// <summary>
		/// Throws on a null texture set, naming the rig and postfix. Otherwise it returns a new
		/// Material copied from baseMaterial, so each call yields a separate instance and the base
		/// asset is left unchanged. The result is named rig name plus postfix, e.g. "Rig1" +
		/// "_mainMat" gives "Rig1_mainMat".
		/// </summary>
		protected virtual Material MakeDetailMaterial(Material baseMaterial, TextureSet texSet, string postfix)
		{
			if (texSet == null) throw new UnityException("VisualRig Exception: " + name + " textureset" + postfix + " is null");
			Material result = new Material(baseMaterial);
			result.SetTexture(albedoID,	texSet.albedo);
			result.SetTexture(normalID,	texSet.normal);
			result.SetTexture(maskID,	texSet.mask);
			// makeCamo is passed to the material as a float flag, 1 for true and 0 for false.
			result.SetFloat(doCamoID,	makeCamo ? 1f : 0f);
			result.SetFloat(albedoMultID, _AlbedoMult);
			result.SetFloat(aoMultID, _AOWhiteMapMult);
			result.name = name + postfix;
			return result;
		}
		
		/// <summary>
		/// A missing hull is fatal, but a hull without a MeshRenderer returns early and leaves both
		/// bounds unchanged. Likewise a missing turret and cupola, or a missing renderer on them,
		/// leaves turretBounds at its previous value. Renderer bounds are world-space, so they
		/// depend on where sourceObject sits.
		/// </summary>
		protected override void UpdateBounds(GameObject sourceObject)
		{
			var hullGo = ModelPart.FindGO(ModelPart.hull, sourceObject);
			if (hullGo == null) throw new UnityException(name + " has no hull");
			var mr = hullGo.GetComponent<MeshRenderer>();
			if (mr == null) return;
			hullBounds = mr.bounds;
			var turretGo = ModelPart.FindGO(ModelPart.turret, sourceObject);
			if (turretGo == null) turretGo = ModelPart.FindGO(ModelPart.cupola, sourceObject);
			if (turretGo == null) return;
			mr = turretGo.GetComponent<MeshRenderer>();
			if (mr == null) return;
			turretBounds = mr.bounds;
		}
	}
}
