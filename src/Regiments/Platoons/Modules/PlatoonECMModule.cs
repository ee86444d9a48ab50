/*
 * Gives a platoon a limited stock of countermeasure discharges that turn incoming hits from
 * ECM-affected projectiles into misses. Start reads the stock from the unit parameters and
 * subscribes to ProjectileCore.HitRolledForCMs. Each deflection spends one charge, spawns the
 * discharge prefab on every unit, shows a flares message and adds suppression. While refitting,
 * charges come back up to the maximum, and removal of the platoon unsubscribes the handler.
 */
using UnityEngine;
using meldefen.Regiments.Units;
using meldefen.Regiments.GUI;

namespace meldefen.Regiments.Platoons.Modules
{
    public class PlatoonECMModule : PlatoonBaseClass
    {
        CountermeasuresParameters CMParams;

        public int dischargeCount { get; private set; }

        void Start()
        {
            CMParams = parameters.unitParameters.CMParams;
            dischargeCount = CMParams.dischargeCMCount;

            ProjectileCore.HitRolledForCMs += ProjectileHitRollHandler;
        }


        void Update()
        {
            // One charge is restored per frame, so a refit from 0 of 3 refills in three frames.
            if (refit.isRefitting && dischargeCount < CMParams.dischargeCMCount)
                RestoreCharge();
        }


        protected override void PltRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            base.PltRemovedHandler(plt, pded);
            if (!IsEventApplicable(plt))
                return;

            ProjectileCore.HitRolledForCMs -= ProjectileHitRollHandler;
        }


        void ProjectileHitRollHandler(ProjectileCore projectile, ref bool isHit, ref float mos)
        {
            // The event is static and carries every projectile's roll, so the target check limits
            // deflection to hits aimed at this platoon.
            if (dischargeCount > 0 && projectile.values.isAffectedByECM)
            {
                if (projectile.assignment.target is PlatoonCore plt)
                {
                    if (plt != null && plt == platoon)
                    {
                        // The miss is written back through the ref parameters, and the margin of
                        // success is set to -10.
                        isHit = false;
                        mos = -10f;
                        dischargeCount--;

                        PlayEffects();

                        PltStatusMessagesManager.active.AddMessage(platoon, eStatusMessageType.Warning, "LS_FloatingMessage_Flares");
                        // Each discharge also adds 65 suppression to the platoon.
                        suppression.ReceiveSuppression(65f);
                    }
                }
            }
        }


        void RestoreCharge()
        {
            dischargeCount = Mathf.Min(dischargeCount + 1, CMParams.dischargeCMCount);
        }


        void PlayEffects()
        {
            for (int i = 0; i < platoon.unitCount; i++)
            {
                var unit = platoon.unitManager.units[i];
                Instantiate(CMParams.dischargePrefab, unit.position, unit.hullGO.transform.rotation, unit.mainTransform);
            }
        }
    }
}
