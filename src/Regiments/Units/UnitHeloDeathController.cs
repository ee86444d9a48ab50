/*
 * Replaces a dying helicopter with a physics-driven dead copy. It instantiates the visual rig's
 * dead template under the dead-units marker, using the unit's position and hull rotation. It adds
 * the dead drawing components and gives the copy's rigidbody the unit's current velocity. It then
 * fades the rotor part rotations, moves the move effects onto the falling body, and adds a death
 * effect player for each death-rig effect, wired to the rigidbody's events.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.Units {
    public class UnitHeloDeathController : UnitDeathControllerBase
    {
        protected override void MakeDeadInstance() {
            // The rotation comes from the hull marker rather than the root, whose rotation the
            // helo movement controller keeps at identity.
            var quat = Rigging.ModelPartMarker.FindMarker(unit.gameObject, Rigging.ModelPart.eModelPart.hull).transform.rotation;
            
            var deadGO = WPUtils.Instantiate(visualRig.deadTemplate, StructMarkerManager.GetGO(eStructureMarkers.DeadUnits).transform);
            deadGO.transform.SetPositionAndRotation(unit.position, quat);

            // The rendering components are added before SetActive(true), so they are already
            // present when the copy becomes active.
            AddRenderingComponents(deadGO, out var deadUdrc, out var deadMpiu);
            deadGO.SetActive(true);

            var deadController = deadGO.AddComponent<DeadHeloController>();
            
            var deadRigidBody = deadGO.GetComponentInChildren<Rigidbody>();
            // Carries the unit's current velocity into the wreck so it continues along its flight
            // path under physics.
            deadRigidBody.velocity = movement.velocity;

            var rbEvents = deadRigidBody.GetComponent<RigidbodyEvents>();
            
            deadController.Init(
                (Rigging.UnitHeloMPSVisualRig)visualRig,
                deadUdrc, deadRigidBody, rbEvents
            );

            FadeOutEffects(deadGO, deadRigidBody);
            AddDeathEffectPlayers(deadGO, rbEvents);
        }
        
        #region HelperMethods
        private void AddRenderingComponents(GameObject deadGO, out DeadUnitDrawController dudc, out DeadUnitMPIUpdater dmpi) {
            dudc = deadGO.AddComponent<DeadUnitDrawController>();
            dudc.isHelo = true;
            
            dmpi = deadGO.AddComponent<DeadUnitMPIUpdater>();
            // The dead instance is drawn with the platoon's camouflage parameters.
            dmpi.Init(platoon.camoParams);
        }

        private void AddDeathEffectPlayers(GameObject deadGO, RigidbodyEvents rbEvents) {
            foreach(var deathEffects in deathRig.effects) {
                var dep = deadGO.AddComponent<Rigging.DeathEffectPlayer>();
                // Each effect player receives the rigidbody events, so the effects can react to
                // what happens to the falling body.
                dep.Init(platoon.commander, deathEffects, rbEvents);
            }
        }

        private void FadeOutEffects(GameObject deadGO, Rigidbody rigidBody) {
            foreach(var pRot in deadGO.GetComponentsInChildren<PartRotation>()) {
                pRot.Fade(5, 1f);
            }

            var mec = unit.GetComponentInChildren<MoveEffectsController>();
            if(mec != null) {
                mec.FadeEffects();

                // The effects are faded and then reparented onto the rigidbody, so they survive
                // the destruction of the unit object and follow the wreck.
                mec.Reparent(rigidBody.transform);
                mec.allowSampling = false;
                mec.ClearUnit();
            }
        }
        #endregion
    }
}
