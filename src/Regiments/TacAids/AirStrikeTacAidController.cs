/*
 * Runs one air strike. StartTacAid subscribes to air-unit removal and projectile damage events,
 * plays the placement sound, spawns the target visual and starts a coroutine. That coroutine waits
 * out the warm-up, then spawns the configured number of air units at intervals. Damage from
 * projectiles assigned to this tac aid is summed, and removed units drop out of the tracked list.
 * Update gives one hit-or-miss voice report once every unit is gone or evacuating, and destroys
 * the object when spawning has finished and no units remain. SetParameters must run before
 * StartTacAid.
 */
using meldefen.Regiments.Aircraft;
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.Projectiles;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.TacAids
{
    public class AirStrikeTacAidController : AbstractTacAidController
    {
        /// <summary>
        /// When set, units approach from the direction of customSpawnPos instead of the spawn-zone
        /// direction; only its direction from the target is used, not its distance.
        /// </summary>
        public bool hasCustomSpawnPos = false;
        public Vector3 customSpawnPos = new Vector3();

        protected AirStrikeTacAidParameters parameters;
        protected List<AirUnitCore> presentAirUnits;
        /// <summary>
        /// wasSpawned becomes true with the first unit and spawnFinished after the last. Both gate
        /// self-destruction, because the unit list is also empty during warm-up.
        /// </summary>
        protected bool wasSpawned = false;
        protected bool spawnFinished = false;
        protected DamageData totalDmgData;
        protected bool audioPlayed = false;

        public void SetParameters(AirStrikeTacAidParameters parameters)
        {
            this.parameters = parameters;
        }

        public override void StartTacAid()
        {
            presentAirUnits = new List<AirUnitCore>();

            // The removal handler is unsubscribed in Update just before destruction, and the
            // damage handler in OnDisable.
            AirUnitEvents.AirUnitRemoved += AirUnitRemovedhHandler;
            ProjectileAssignment.OnDamageDataReady += DamageDataHandler;
            totalDmgData = new DamageData();

            PlayPlacementSound(parameters.placeSound);
            SpawnTarget(parameters.targetPrefab, parameters);
            StartCoroutine(SpawnAirUnits());
        }

        private void OnDisable()
        {
            ProjectileAssignment.OnDamageDataReady -= DamageDataHandler;
        }

        private void Update()
        {
            if(wasSpawned && spawnFinished && presentAirUnits.Count == 0)
            {
                AirUnitEvents.AirUnitRemoved -= AirUnitRemovedhHandler;
                Destroy(gameObject);
            }

            if (!wasSpawned || audioPlayed || !parameters.hasHitMissVoiceReport)
                return;

            if (presentAirUnits.Count == 0 || presentAirUnits.All(a => a.isEvacing))
            {
                // A summed damage above 1 counts as a hit; a total of exactly 1 or less reports a
                // miss.
                eVoiceReportTypes report = totalDmgData.damage > 1 ? eVoiceReportTypes.TAHit : eVoiceReportTypes.TAMiss;
                // The voice nationality is read from the caller's first task force.
                Audio.VoiceReportsManager.active.AddVoiceReport(report, caller, caller.taskForces[0].parameters.voiceReportNationality);
                audioPlayed = true;
            }
        }

        private IEnumerator SpawnAirUnits()
        {
            // doInstant skips the warm-up wait entirely.
            yield return new WaitForSeconds(doInstant ? 0 : parameters.warmUpTime);

            for (int ii = 0; ii < parameters.numberOfAirUnits; ii++)
            {
                wasSpawned = true;
                SpawnAirUnit();
                // A wait also follows the last unit, so spawnFinished is set one interval after
                // the final spawn: 2 units spaced 4 s apart finish 8 s after warm-up.
                yield return new WaitForSeconds(parameters.timeBetweenSpawn);
            }
            spawnFinished = true;
        }

        Vector3 GetSpawnPosition()
        {
            if (hasCustomSpawnPos)
            {
                Vector3 dir = (customSpawnPos - targetPos).normalized;
                return (targetPos + dir * parameters.spawnDistance)._XZ() + Vector3.up * parameters.spawnHeight;
            }
            else
            {
                Vector3 dir = GetDirectionToSpawnZone();
                // Both branches place the unit spawnDistance from the target along the chosen
                // direction, then lift it by spawnHeight.
                return (targetPos + dir * parameters.spawnDistance)._XZ() + Vector3.up * parameters.spawnHeight;
            }
        }

        void SpawnAirUnit()
        {
            Vector3 pos = GetSpawnPosition();

            AirUnitConstructor constructor = new AirUnitConstructor(parameters.airUnit);
            AirUnitCore airUnit = constructor.MakeAirUnit(pos);
            airUnit.taController = this;
            airUnit.taParameters = parameters;
            presentAirUnits.Add(airUnit);
            // Each spawned unit gets its own Setup call on the shared air package, aimed at the
            // tac aid's target position.
            parameters.airPackage.Setup(targetPos, airUnit);
        }

        private void DamageDataHandler(ProjectileAssignment assignment, DamageData dmgData)
        {
            // The event fires for every projectile assignment, so only TacAid-type assignments
            // that point at this controller are added.
            if (assignment.assignType != ProjectileAssignment.eAssignType.TacAid || assignment.tacAid != this)
                return;

            totalDmgData += dmgData;
        }

        private void AirUnitRemovedhHandler(AirUnitCore airUnit, AirUnitDeathEventData aded)
        {
            // Units not spawned by this controller are ignored.
            if (!presentAirUnits.Contains(airUnit))
                return;

            presentAirUnits.Remove(airUnit);

            // Extra recharge delay of rechargeDelay times a global fraction is added only when
            // death data accompanies the removal and taai exists.
            if (aded != null && taai != null) { taai.AddDelay(parameters.rechargeDelay * GLOBALS.AIRUNIT_LOSS_EXTRA_DELAY_FRAC); }
        }
    }
}
