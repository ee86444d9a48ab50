/*
 * Gives the whole squad template one box collider of the rig's hull size, centred on its origin,
 * and one kinematic, gravity-free rigidbody, with no search for marked parts.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Meshing;

namespace meldefen.Regiments.Units.Rigging {
    public class SquadPhysicsBaker {
        protected List<GameObject> childObjects;    
        protected GameObject template;
        protected UnitPhysicsRig physRig;

        public SquadPhysicsBaker(GameObject template, UnitPhysicsRig physRig) {
            this.physRig = physRig;
            this.template = template;
            childObjects = new List<GameObject>();
        }

        public virtual void Bake() {
            var boxCol = template.AddComponent<BoxCollider>();
            boxCol.size = physRig.hullSize;
            boxCol.center = Vector3.zero;

            var rb = template.AddComponent<Rigidbody>();
            // Mass is fixed at 1000 here; the rig's hull and turret weights are not read.
            rb.mass = 1000;
            rb.velocity = Vector3.zero;
            rb.isKinematic = true;
            rb.useGravity = false;
        }
    }

}
