/*
 * Builds aircraft GameObjects from one AirUnitParameters asset. MakeAirUnit creates a bare object
 * and attaches the core and every controller. It assigns parameters to the core at once so later
 * Start calls can read them, passes the audio rig to the audio controller, and parents plane and
 * icon models instantiated from the visual rig. MakeDeadAirUnit turns a living unit's transform
 * into wreckage under the dead-units structure: a wreck, a few flung debris pieces, a dead plane
 * model, and a DeadAirUnitController attached to the wreck.
 */
using meldefen.Regiments.TacAids;
using System;
using UnityEngine;

namespace meldefen.Regiments.Aircraft
{
    public class AirUnitConstructor
    {
        AirUnitParameters parameters;

        public AirUnitConstructor(AirUnitParameters parameters)
        {
            this.parameters = parameters;
        }

        public AirUnitCore MakeAirUnit(Vector3 position)
        {
            GameObject aircraft = new GameObject(parameters.name);
            aircraft.transform.position = position;

            AirUnitCore core = aircraft.AddComponent<AirUnitCore>();
            // Set before any component's Start runs, since AirUnitDamageController reads hitPoints
            // from these parameters in its Start.
            core.airUnitParameters = parameters;

            aircraft.AddComponent<AirUnitEvents>();
            aircraft.AddComponent<AirUnitAttackController>();
            aircraft.AddComponent<AirUnitWeapons>();
            aircraft.AddComponent<AirUnitDamageController>();
            aircraft.AddComponent<AirUnitSuppressionController>();
            aircraft.AddComponent<AirUnitMovementController>();
            // Init must run before the audio controller's Start, which reads the rig.
            aircraft.AddComponent<AirUnitAudioController>().Init(parameters.audioRig);
            aircraft.AddComponent<AirUnitVisuals>();
            aircraft.AddComponent<AirUnitDeathController>();

            GameObject planeVisuals = WPUtils.Instantiate(core.airUnitParameters.visualRig.planeModel);
            planeVisuals.SetActive(true);
            planeVisuals.transform.position = position;
            planeVisuals.transform.SetParent(aircraft.transform);

            GameObject iconVisuals = WPUtils.Instantiate(core.airUnitParameters.visualRig.iconPrefab);
            iconVisuals.SetActive(true);
            iconVisuals.transform.position = position;
            iconVisuals.transform.SetParent(aircraft.transform);

            return core;
        }
        public DeadAirUnitController MakeDeadAirUnit(AirUnitCore auc)
        {
            Transform deadStructs = StructMarkerManager.GetGO(eStructureMarkers.DeadUnits).transform;

            //wreck
            GameObject wreck = WPUtils.Instantiate(parameters.visualRig.wreck);
            wreck.transform.position = auc.transform.position;
            wreck.transform.rotation = auc.transform.rotation;
            // Parented to the dead-units structure rather than the aircraft, so the wreck outlives
            // the destroyed aircraft object.
            wreck.transform.SetParent(deadStructs);
            wreck.layer = GLOBALS.LAYER_UNIT_ACTIVE_BIT_OFFSET;

            //wreck pieces
            int wreckPiecesCount = UnityEngine.Random.Range(0, 3);
            for (int i = 0; i < wreckPiecesCount; i++)
            {
                GameObject piece = WPUtils.Instantiate(parameters.visualRig.wreckPieces.GetRandom(), deadStructs, false);
                piece.transform.position = auc.transform.position;
                piece.transform.rotation = auc.transform.rotation;
                WreckPieceController wreckController = piece.GetComponentInChildren<WreckPieceController>();

                var rot = Quaternion.Euler(UnityEngine.Random.Range(-15, 15), UnityEngine.Random.Range(-25, 25), 0);
                // Each piece flies along the aircraft's forward direction, tilted by a random
                // pitch and yaw, at a quarter of the aircraft's speed; a speed of 160 gives 40.
                wreckController.SetVelocity(rot * auc.transform.forward * auc.airUnitParameters.speed / 4);
                wreckController.ApplyExplosiveForce();
            }

            //dead plane
            GameObject deadPlane = WPUtils.Instantiate(parameters.visualRig.deadPlaneModel, wreck.transform, false);
            deadPlane.SetActive(true);
            deadPlane.transform.position = auc.transform.position;
            deadPlane.transform.rotation = auc.transform.rotation;

            //controller
            DeadAirUnitController controller = wreck.AddComponent<DeadAirUnitController>();

            controller.Init(parameters.visualRig, deadPlane, auc.transform.forward, auc.airUnitParameters.speed);

            return controller;
        }
    }
}
