/*
 * Builds the rendering for a destroyed helicopter. A single baker uses the rig's main material
 * across all three LODs to produce three named meshes: the hull and the two rotors. The shared
 * post-rigging parts are then added to the rigged object.
 */
using meldefen.Regiments.InstancedDrawers;
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging {
    public class DeadHeloRenderingRigger {
        private GameObject sourceObject;
        private GameObject riggedObject;
        private UnitHeloMPSVisualRig visualRig;

        public DeadHeloRenderingRigger(UnitHeloMPSVisualRig visualRig,  GameObject sourceObject, GameObject riggedObject) {
            this.visualRig = visualRig;
            this.sourceObject = sourceObject;
            this.riggedObject = riggedObject;
        }

        public void Rig() {
            RenderingBaker baker = new RenderingBaker(sourceObject, riggedObject);
            baker.AddUPRSetup(
                new UPRSetup(
                        eUPRLODFlags.LOD0 | eUPRLODFlags.LOD1 | eUPRLODFlags.LOD2, 
                        visualRig.mainMatInstance));
            baker.BakeByTemplate("hullMesh", ModelPart.heloHullTemplate_LOD0);
            // The hub and blades of each rotor are merged into one mesh per rotor.
            baker.BakeByTemplate("mainRotorMesh", ModelPart.rotor_main, ModelPart.blades_main);
            baker.BakeByTemplate("tailRotorMesh", ModelPart.rotor_tail, ModelPart.blades_tail);

            RigUtils.AddPostRiggingParts(riggedObject, visualRig);
        }
    }
}
