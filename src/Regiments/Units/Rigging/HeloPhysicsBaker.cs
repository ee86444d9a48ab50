/*
 * Physics setup for helicopters. Only the hull receives physics components, weighted and sized
 * from the physics rig, and its rigidbody starts kinematic and without gravity.
 */
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging {
	public class HeloPhysicsBaker : PhysicsBaker {
		public HeloPhysicsBaker(GameObject template, UnitPhysicsRig physRig) : base(template, physRig) { }

		public override void Bake() {
			AddPhysicsComponents(ModelPart.eModelPart.hull, physRig.hullWeight, physRig.hullSize, Vector3.zero);
		}

		protected override void SetupRigidBody(GameObject targetGO, float mass) {
			Rigidbody rb = targetGO.AddComponent<Rigidbody>();
			targetGO.AddComponent<RigidbodyEvents>();
			rb.mass = mass;
			rb.drag = 0.3f;
			rb.angularDrag = 0.45f;
			rb.maxDepenetrationVelocity = 0.1f;
			rb.velocity = Vector3.zero;
			// Kinematic with no gravity, so the body is moved by script rather than by the physics
			// solver.
			rb.isKinematic = true;
			rb.useGravity = false;
		}
	}
}
