/*
 * Turns a dead helicopter's body into a spinning, falling physics object and stops it on its first
 * collision. Init enables gravity, applies a large yaw impulse of random sign, and subscribes to
 * the body's collision event. On the first collision while this component is active, it turns off
 * the dead-unit draw controller, places a wreck on the terrain below, freezes the body, and
 * unsubscribes. OnDestroy also unsubscribes, in case no collision occurred.
 */
using meldefen.Regiments;
using meldefen.Regiments.Units.Rigging;
using UnityEngine;

namespace meldefen.Regiments.Units
{
    public class DeadHeloController : MonoBehaviour
    {
        private Rigidbody rigidBody;
        private RigidbodyEvents rbEvents;
        private UnitHeloMPSVisualRig visualRig;

        private DeadUnitDrawController dudc;

        public void Init(UnitHeloMPSVisualRig visualRig, DeadUnitDrawController dudc, Rigidbody rigidBody, RigidbodyEvents rbEvents)
        {
            this.visualRig = visualRig;
            this.dudc = dudc;
            this.rigidBody = rigidBody;

            this.rigidBody.isKinematic = false;
            this.rigidBody.useGravity = true;
            var randomSign = WPUtils.RandomSign();
            var randomAcc = randomSign * 100000f;
            this.rigidBody.AddTorque(0f, randomAcc, 0f, ForceMode.Impulse);

            this.rbEvents = rbEvents;
            // Subscribing last means the handler never runs before all the fields it uses are set.
            rbEvents.CollisionEnter += CollisionEnterHandler;
        }

        private void OnDestroy()
        {
            if (rbEvents.isNotNull())
            {
                rbEvents.CollisionEnter -= CollisionEnterHandler;
            }
        }

        private void CollisionEnterHandler(Collision collision)
        {
            // A collision while inactive is ignored, and the handler stays subscribed for a later
            // one.
            if (!isActiveAndEnabled)
            {
                return;
            }

            // Disabling the controller makes its IsAllowed return false, so the falling model
            // stops drawing once the wreck replaces it.
            dudc.enabled = false;
            SpawnWreck();
            Stop();

            // Unsubscribing here means only the first handled collision spawns a wreck.
            rbEvents.CollisionEnter -= CollisionEnterHandler;
        }

        private void Stop()
        {
            rigidBody.velocity = Vector3.zero;
            rigidBody.isKinematic = true;
            rigidBody.useGravity = false;
        }

        private void SpawnWreck()
        {
            // The sphere cast uses radius 1 and reaches 25 units. If it finds no terrain, no wreck
            // is made, but the body is still stopped.
            var rayDist = 25f;
            if (CustomRaycast.SpherecastFromSky(rigidBody.transform.position, 1f, out RaycastHit hit, GLOBALS.LAYER_TERRAIN_BIT_MASK, rayDist))
            {
                var wreckPosition = hit.point;
                // Combines the rotation that turns up onto the surface normal with the body's
                // rotation reduced by _Y, tilting the wreck to the ground.
                var wreckRotation = Quaternion.FromToRotation(Vector3.up, hit.normal) * rigidBody.transform.rotation._Y();
                WreckManager.active.MakeHeloWreck(visualRig, wreckPosition, wreckRotation);
            }
        }
    }
}
