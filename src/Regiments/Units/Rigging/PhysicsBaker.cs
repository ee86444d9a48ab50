/*
 * Adds box colliders and kinematic, gravity-free rigidbodies to the template's hull and turret
 * roots, which are found through their ModelPartMarkers; a part with no marked root is skipped
 * without error.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Meshing;

namespace meldefen.Regiments.Units.Rigging {
    public class PhysicsBaker {
        protected List<GameObject> childObjects;    
        protected GameObject template;
        protected UnitPhysicsRig physRig;

        public PhysicsBaker(GameObject template, UnitPhysicsRig physRig) {
            this.physRig = physRig;
            this.template = template;
            childObjects = new List<GameObject>();
        }

        public virtual void Bake() {
            AddPhysicsComponents(ModelPart.eModelPart.hull, physRig.hullWeight, physRig.hullSize, Vector3.zero);
            // The turret box is raised by half its height so it sits on the turret root:
            // turretSize.y = 2 gives a center y of 1, spanning 0 to 2.
            AddPhysicsComponents(ModelPart.eModelPart.turret, physRig.turretWeigth, physRig.turretSize, new Vector3(0, physRig.turretSize.y / 2f, 0));
        }

        protected virtual void AddPhysicsComponents(ModelPart.eModelPart rootPart, float mass, Vector3 colliderSize, Vector3 colliderCenter) {
            var rootObject = ModelPartMarker.FindGO(template, rootPart, true);
            if(rootObject == null) return;

            var hullph = rootObject.AddComponent<BoxCollider>();
            hullph.size = colliderSize;
            hullph.center = colliderCenter;
            SetupRigidBody(rootObject, mass);
        }

        protected virtual void SetupRigidBody(GameObject targetGO, float mass) {
            var rb = targetGO.AddComponent<Rigidbody>();
            var rbEvents = targetGO.AddComponent<RigidbodyEvents>();
            rb.mass = mass;
            rb.drag = 0.1f;
            rb.angularDrag = 0.75f;
            rb.maxDepenetrationVelocity = 0.1f;
            rb.velocity = Vector3.zero;
            // Kinematic and without gravity, the body is moved only by code, not by forces or
            // gravity.
            rb.isKinematic = true;
            rb.useGravity = false;
        }
    }
}
