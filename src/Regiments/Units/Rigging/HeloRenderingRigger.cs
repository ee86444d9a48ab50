/*
 * Sets up helicopter rendering with a separate baker for each material. Glass, the hull with its
 * rotor hubs, and each rotor's blur parts are baked in turn for all three LODs. Decals are baked
 * only when the rig enables them and only for LOD0 and LOD1. The shared post-rigging parts are
 * added last.
 */
using meldefen.Regiments.InstancedDrawers;
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging {
    public class HeloRenderingRigger {
        private GameObject sourceObject;
        private GameObject riggedObject;
        private UnitHeloMPSVisualRig visualRig;

        public HeloRenderingRigger(UnitHeloMPSVisualRig visualRig,  GameObject sourceObject, GameObject riggedObject) {
            this.visualRig = visualRig;
            this.sourceObject = sourceObject;
            this.riggedObject = riggedObject;
        }

        public void Rig() {
            BakeLOD0();
            RigUtils.AddPostRiggingParts(riggedObject, visualRig);
        }

        private void BakeLOD0() {
			// Glass
			RenderingBaker baker = new RenderingBaker(sourceObject, riggedObject);
			baker.AddUPRSetup(
				new UPRSetup(
						eUPRLODFlags.LOD0 | eUPRLODFlags.LOD1 | eUPRLODFlags.LOD2, 
						visualRig.glassMaterial, 
						canBeCutByTurretMask:true));
			baker.BakePartsSeparately(ModelPart.glass);

			// Hulls + Rotors
			RenderingBaker rBaker = new RenderingBaker(sourceObject, riggedObject);
			rBaker.AddUPRSetup(
				new UPRSetup(
						eUPRLODFlags.LOD0 | eUPRLODFlags.LOD1 | eUPRLODFlags.LOD2, 
						visualRig.mainMatInstance, 
						canBeCutByTurretMask:true));
			// A second setup on the same baker draws these meshes again with the outline material
			// as an outliner pass.
			rBaker.AddUPRSetup(
				new UPRSetup(
						eUPRLODFlags.LOD0 | eUPRLODFlags.LOD1 | eUPRLODFlags.LOD2, 
						visualRig.outlineMaterial, 
						isOutliner:true));
			// The hull is merged into one mesh, while each rotor hub part is baked as its own
			// mesh.
			rBaker.BakeByTemplate("hullMesh", ModelPart.heloHullTemplate_LOD0);
			rBaker.BakePartsSeparately(ModelPart.rotor_main);
			rBaker.BakePartsSeparately(ModelPart.rotor_tail);

			// Main Rotor
			RenderingBaker mrBaker = new RenderingBaker(sourceObject, riggedObject);
			// The main and tail blur parts get their own bakers, so each uses its own rotor
			// material.
			mrBaker.AddUPRSetup(
				new UPRSetup(
					eUPRLODFlags.LOD0 | eUPRLODFlags.LOD1 | eUPRLODFlags.LOD2, 
					visualRig.mainRotorMatInstance, 
					canBeCutByTurretMask:true));
			mrBaker.BakePartsSeparately(ModelPart.blur_main);

			// Tail Rotor
			RenderingBaker trBaker = new RenderingBaker(sourceObject, riggedObject);
			trBaker.AddUPRSetup(
				new UPRSetup(
					eUPRLODFlags.LOD0 | eUPRLODFlags.LOD1 | eUPRLODFlags.LOD2, 
					visualRig.tailRotorMatInstance, 
					canBeCutByTurretMask:true));
			trBaker.BakePartsSeparately(ModelPart.blur_tail);

			// Decals are never drawn at LOD2, even when enabled.
			if(visualRig.addDecals) {
				// Decals
				RenderingBaker rbdBaker = new RenderingBaker(sourceObject, riggedObject);
				rbdBaker.AddUPRSetup(
					new UPRSetup(
						eUPRLODFlags.LOD0 | eUPRLODFlags.LOD1, 
						visualRig.decal3MatInstance));
				rbdBaker.BakePartsSeparately(ModelPart.decal3);
			}
        }
    }
}
