/*
 * Builds the transform hierarchy for a helicopter from a source model. It gathers the model's
 * children, rigs hull and rotor folders, and nests the rotors under the hull beneath a new root.
 * Each rotor gets a spin component whose speed and axis come from the visual rig, and the root is
 * returned inactive.
 */
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging {
    public class HeloModelRigger : ModelRiggerBase {
        private UnitHeloMPSVisualRig visRig;

        public HeloModelRigger(UnitHeloMPSVisualRig visRig) {
            this.visRig = visRig;
        }
        
        public GameObject Rig(string unitName, GameObject sourceMesh) {
			childObjects = sourceMesh.transform.GetAllChildGOs();

			GameObject hull = RigUnderFolder(ModelPart.heloTemplate);
			GameObject mainRotor = RigUnderFolder(ModelPart.mainRotorTemplate);
			GameObject tailRotor = RigUnderFolder(ModelPart.tailRotorTemplate);

			GameObject riggedObject = new GameObject(unitName + "_Rig");
			hull.transform.parent = riggedObject.transform;
			mainRotor.transform.parent = hull.transform;
			tailRotor.transform.parent = hull.transform;

			AddRotorRotationComponent(mainRotor, isMain:true);
			AddRotorRotationComponent(tailRotor, isMain:false);

			// Decal 3 is rigged only when the model has it and the rig enables decals.
			if(ModelPart.PartExists(ModelPart.decal3, childObjects) && visRig.addDecals) {
				GameObject d3 = RigUnderFolder(ModelPart.decal3);
				d3.transform.SetParent(hull.transform);
			}

			riggedObject.SetActive(false);
			return riggedObject;
		}

		protected virtual void AddRotorRotationComponent(GameObject rotorGO, bool isMain) {
			PartRotation pr = rotorGO.AddComponent<PartRotation>();
			// The tail rotor spins twice as fast as the main one: a rotorSpeed of 10 gives the
			// tail 20.
			pr.rotationSpeed = isMain ? visRig.rotorSpeed : visRig.rotorSpeed * 2f;
			// Only a tail rotor with rotateTailByY off turns about X; the main rotor always turns
			// about Y.
			if(!isMain && !visRig.rotateTailByY) {
				pr.rotateY = false;
				pr.rotateX = true;
			} else {
				pr.rotateY = true;
				pr.rotateX = false;
			}
		}
    }
}
