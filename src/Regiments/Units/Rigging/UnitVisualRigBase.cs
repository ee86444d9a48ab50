/*
 * Abstract base for unit visual rig assets. It holds the physics rig, icon and footprint assets,
 * the built live and dead templates, and a readiness state (None, Cold, OnDisplay, InGame) that
 * derived rigs raise and lower through the abstract upgrade and degrade methods.
 */
using System.Collections.Generic;
using meldefen.Regiments.Dismounts.Rigging;
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging
{
	public abstract class UnitVisualRigBase : ScriptableObject
	{
		public UnitPhysicsRig physicsRig;
		public Material unitIconMaterial;
		public Material fooprintMaterial;
		public Mesh footprintMesh;
		protected eVisRigReadiness readiness = eVisRigReadiness.None;
		
		[HideInInspector]
		public GameObject template;
		[HideInInspector]
		public GameObject deadTemplate;
		public enum eVisRigReadiness
		{
			None,
			Cold,
			OnDisplay,
			InGame
		}

		public abstract void UpgradeReadiness(bool addedInGame);
		public abstract void DegradeReadiness(bool forceHard);
		public bool wasPhysRigApplied { get; set; }
		public virtual bool isTurretScanAllowed => false;

		public abstract void AddRigsComponents(UnitCore unitCore, UnitConstructor.UnitNexus nexus,
			ref List<UnitBaseClass> componentsToLink);
		
		protected abstract void UpdateBounds(GameObject sourceObject);
		public abstract void SpawnCrews(GameObject instance, BoidVisualRig boidVisRig = null);

		/// <summary>
		/// Any state other than None means the templates were built, so both are destroyed before
		/// resetting to None, and the next upgrade rebuilds them.
		/// </summary>
		public virtual void Init()
		{
			if (readiness != eVisRigReadiness.None) 
			{
				DestroyImmediate(template);
				DestroyImmediate(deadTemplate);
			}
			readiness = eVisRigReadiness.None;
		}
		/// <summary>
		/// Unloading is a forced degrade; derived rigs add their own asset release on top of it.
		/// </summary>
		public virtual void UnloadAssets()
		{
			DegradeReadiness(true);
		}
	}
}
