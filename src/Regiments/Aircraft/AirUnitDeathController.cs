/*
 * Replaces a dying aircraft with wreckage. On Died it builds a dead unit through
 * AirUnitConstructor, makes any deployed flares follow the wreck instead, and spawns the pooled
 * death explosion as a child of the wreck. The handler is removed on its first call and on
 * disable.
 */
using meldefen.Regiments.Projectiles;
using UnityEngine;
using static meldefen.Regiments.Aircraft.AirUnitMovementController;

namespace meldefen.Regiments.Aircraft
{
    public class AirUnitDeathController : AirUnitBaseClass
    {
        void Start()
        {
            events.Died += DeathHandler;
        }

        void OnDisable()
        {
            events.Died -= DeathHandler;
        }

        private void DeathHandler()
        {
            events.Died -= DeathHandler;

            GameObject aircraft = new AirUnitConstructor(core.airUnitParameters).MakeDeadAirUnit(core).gameObject;
            if (visuals.flaresGO.isNotNull())
                visuals.flaresGO.GetComponent<FollowTransform>().targetTransform = aircraft.transform;
            PoolsManager.Instantiate(core.airUnitParameters.visualRig.airDeathExplosionPrefab, transform.position, transform.rotation, aircraft.transform);
        }
    }
}
