/*
 * Sets up land unit rendering in two LOD passes, made of bakers that share the source and target
 * objects but differ in material. The LOD0/LOD1 pass bakes the main parts, wheels, tracks, machine
 * guns, glass, decals and optional clutter, most of them with an outline setup too. The LOD2 pass
 * bakes only the hull and an optional turret. Shared post-rigging parts are added after both
 * passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.InstancedDrawers;
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging {
	public class LandRenderingRigger {
		private GameObject sourceObject;
		private GameObject riggedObject;
		private UnitLandMPSVisualRig visualRig;

		public LandRenderingRigger(UnitLandMPSVisualRig visualRig, GameObject sourceObject, GameObject riggedObject) {
			this.visualRig = visualRig;
			this.sourceObject = sourceObject;
			this.riggedObject = riggedObject;
		}

		public void Rig() {
			BakeLOD0();
			BakeLOD2();
			RigUtils.AddPostRiggingParts(riggedObject, visualRig);
		}

		protected void BakeLOD0() {
			// LOD0 and LOD1 share these meshes; only LOD2 gets separate, simpler bakes.
			eUPRLODFlags flags = eUPRLODFlags.LOD0 | eUPRLODFlags.LOD1;

			// Main Bake (LOD0 + LOD1)
			RenderingBaker baker = new RenderingBaker(sourceObject, riggedObject);
			baker.AddUPRSetup(new UPRSetup(flags, visualRig.mainMatInstance, canBeCutByTurretMask: true));
			baker.AddUPRSetup(new UPRSetup(flags, visualRig.outlineMaterial, isOutliner: true));

			// Copy of the LOD0 template, so the removals and the extras addition leave the shared
			// template untouched.
			List<ModelPart> parts = ModelPart.landTemplate_LOD0.ToList();
			// The parts of a set machine gun are dropped from the main bake because
			// RigUtils.BakeMG bakes them separately below.
			if (visualRig.mgRefSet.isSet) {
				parts.RemoveAll(p => MGSamePartCheck(RigUtils.GetMGPart(visualRig.mgSetTargetPart), p));
			}
			if(visualRig.mg2RefSet.isSet) {
				parts.RemoveAll(p => MGSamePartCheck(RigUtils.GetMGPart(visualRig.mg2SetTargetPart), p));
			}
			if(visualRig.drawExtras) parts.Add(ModelPart.extras);
			baker.BakePartsSeparately(parts.ToArray());

			// Wheel/Track Bakes
			RenderingBaker wheelBaker = new RenderingBaker(sourceObject, riggedObject);
			// Wheels use the main materials but go through the rig-driven wheel baking path.
			wheelBaker.AddUPRSetup(new UPRSetup(flags, visualRig.mainMatInstance, canBeCutByTurretMask: true));
			wheelBaker.AddUPRSetup(new UPRSetup(flags, visualRig.outlineMaterial, isOutliner: true));
			wheelBaker.BakeWheelsEfficiently(visualRig);

			RenderingBaker chassisBaker = new RenderingBaker(sourceObject, riggedObject);
			// Tracks use the chassis material instead of the main one.
			chassisBaker.AddUPRSetup(new UPRSetup(flags, visualRig.chassisMatInstance, canBeCutByTurretMask: true));
			chassisBaker.AddUPRSetup(new UPRSetup(flags, visualRig.outlineMaterial, isOutliner: true));
			chassisBaker.BakePartsSeparately(ModelPart.tracks);

			// MG Bakes
			if (visualRig.mgRefSet.isSet) RigUtils.BakeMG(visualRig, sourceObject, riggedObject, flags, false);
			// The last argument is false for the first machine gun and true for the second.
			if (visualRig.mg2RefSet.isSet) RigUtils.BakeMG(visualRig, sourceObject, riggedObject, flags, true);

			// Glass
			RenderingBaker gBaker = new RenderingBaker(sourceObject, riggedObject);
			gBaker.AddUPRSetup(new UPRSetup(flags, visualRig.glassMaterial, canBeCutByTurretMask: true));
			gBaker.BakePartsSeparately(ModelPart.glass);

			// Decals
			BakeDecals();

			if(visualRig.clutter != null) {
				// Clutter uses the clutter mesh baker, and each of its two meshes combines a body
				// part with that part's clutter.
				RenderingBaker cBaker = new RenderingBaker(sourceObject, riggedObject, new ClutterMeshBaker(sourceObject));
				cBaker.AddUPRSetup(new UPRSetup(flags, visualRig.clutterMat, canBeCutByTurretMask:true));
				cBaker.BakeByTemplate("clutter_turret", ModelPart.turret, ModelPart.clutter_turret);
				cBaker.BakeByTemplate("clutter_hull", ModelPart.hull, ModelPart.clutter_hull);
			}
		}

		/// <summary>
		/// True when any of the machine gun parts has the same target as the given part; only
		/// target is compared.
		/// </summary>
		private bool MGSamePartCheck(ModelPart[] mgParts, ModelPart part) {
			return Array.Exists(mgParts, p => p.target == part.target);
		}

		protected void BakeLOD2() {
			RenderingBaker baker = new RenderingBaker(sourceObject, riggedObject);
			baker.AddUPRSetup(new UPRSetup(eUPRLODFlags.LOD2, visualRig.mainMatInstance));
			baker.AddUPRSetup(new UPRSetup(eUPRLODFlags.LOD2, visualRig.outlineMaterial, true));
			baker.BakeByTemplate("hullMesh", ModelPart.hullTemplate_LOD2);
			// useExtendedLOD2 swaps in the extended turret template for this pass.
			if(ModelPart.PartExists(ModelPart.turret, sourceObject)) {
				baker.BakeByTemplate("turretMesh", 
					visualRig.useExtendedLOD2 ? ModelPart.turretTemplate_LOD2_extended : ModelPart.turretTemplate_LOD2);
			}
		}

		protected void BakeDecals() {
			eUPRLODFlags flags = eUPRLODFlags.LOD0 | eUPRLODFlags.LOD1;
			// switchDecals2n3 swaps the materials of decal slots 2 and 3; the parts baked per slot
			// stay the same.
			Material d2Mat = visualRig.switchDecals2n3 ? visualRig.decal3MatInstance : visualRig.decal2MatInstance;
			Material d3Mat = visualRig.switchDecals2n3 ? visualRig.decal2MatInstance : visualRig.decal3MatInstance;

			// Each decal slot gets its own baker using the decal mesh baker, with per-part tangent
			// recalculation turned off.
			RenderingBaker d1Baker = new RenderingBaker(sourceObject, riggedObject, new UnitDecalMeshBaker(sourceObject));
			d1Baker.meshBaker.recalcTangentsPerPart = false;
			d1Baker.AddUPRSetup(new UPRSetup(flags, visualRig.decal1MatInstance));
			d1Baker.BakePartsSeparately(ModelPart.decal1);

			RenderingBaker d2Baker = new RenderingBaker(sourceObject, riggedObject, new UnitDecalMeshBaker(sourceObject));
			d2Baker.meshBaker.recalcTangentsPerPart = false;
			d2Baker.AddUPRSetup(new UPRSetup(flags, d2Mat));
			d2Baker.BakePartsSeparately(ModelPart.decal2);

			RenderingBaker d3Baker = new RenderingBaker(sourceObject, riggedObject, new UnitDecalMeshBaker(sourceObject));
			d3Baker.meshBaker.recalcTangentsPerPart = false;
			d3Baker.AddUPRSetup(new UPRSetup(flags, d3Mat));
			d3Baker.BakePartsSeparately(ModelPart.decal3);
		}
	}
}
