/*
 * Runs one artillery barrage. StartTacAid spawns the target visual and an ArtyTarget at this
 * object's position, subscribes to damage events, and starts one SpawnProjectiles coroutine per
 * projectile record plus a finalizer. Each spawner waits out the warm-up, then fires bursts of
 * pooled projectiles from a point offset toward the caller's closest spawn zone. Every projectile
 * is assigned to the ArtyTarget. coroutinesActive counts running spawners; when it reaches zero,
 * the finalizer reports hit or miss from the summed damage and destroys the object. Init must run
 * before StartTacAid.
 */
using meldefen.Regiments.GUI.WorldGUI.TacAid;
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.Projectiles;
using meldefen.Regiments.Zones;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static meldefen.Regiments.TacAids.ArtyTacAidParameters;

namespace meldefen.Regiments.TacAids
{
    public class ArtyTacAidController : AbstractTacAidController
    {
        protected ArtyTacAidParameters parameters;
        protected TacAidTargetVisuals visuals;
        protected ArtyTarget target;
        public List<ProjectileCore> spawnedProjectiles { get; protected set; }
        protected DamageData totalDmgData;
        /// <summary>
        /// Incremented for each spawner started and decremented as each finishes; the finalizer
        /// polls it for zero.
        /// </summary>
        protected int coroutinesActive;

        public void Init(ArtyTacAidParameters parameters)
        {
            this.parameters = parameters;
            // Shared by all spawners. Each spawner clears it before its warm-up yield, and
            // StartCoroutine runs a coroutine up to its first yield immediately, so every clear
            // happens inside StartTacAid before any projectile is added.
            this.spawnedProjectiles = new List<ProjectileCore>(20); //for barrages
            coroutinesActive = 0;
        }

        public override void StartTacAid()
        {
            totalDmgData = new DamageData();
            PlayPlacementSound(parameters.placeSound);
            visuals = SpawnTarget(parameters.targetPrefab, parameters);
            target = new ArtyTarget(transform.position, caller.side, eTargetType.TacAidTarget);
            ProjectileAssignment.OnDamageDataReady += DamageDataHandler;

            for (int ii = 0; ii < parameters.projectileRecords.Count; ii++)
            {
                StartCoroutine(SpawnProjectiles(parameters.projectileRecords[ii]));
                coroutinesActive++;
            }

            // The finalizer's first check runs immediately. With an empty record list the counter
            // is already zero, so the report and destruction happen at once.
            StartCoroutine(FinalizeCoroutine());
        }

        private void OnDisable()
        {
            ProjectileAssignment.OnDamageDataReady -= DamageDataHandler;
        }

        private IEnumerator FinalizeCoroutine()
        {
            WaitForSeconds wfs = new WaitForSeconds(0.1f);

            while (true)
            {
                // Destroy completes at the end of the frame, which stops this coroutine before the
                // check can pass a second time.
                if (coroutinesActive == 0)
                {
                    if (parameters.hasHitMissVoiceReport)
                    {
                        // A summed damage above 1 counts as a hit.
                        eVoiceReportTypes report = totalDmgData.damage > 1 ? eVoiceReportTypes.TAHit : eVoiceReportTypes.TAMiss;
                        Audio.VoiceReportsManager.active.AddVoiceReport(report, caller, caller.taskForces[0].parameters.voiceReportNationality);
                    }

                    Destroy(gameObject);
                }

                yield return wfs;
            }
        }

        private IEnumerator SpawnProjectiles(ArtyTAProjRecord record)
        {
            spawnedProjectiles.Clear();
            yield return new WaitForSeconds(doInstant ? 0 : parameters.warmUpTime);

            int burstCount = record.burstCount;
            int projectilesCount = record.projectilesCount;
            float burstDelay = record.burstDelay;
            float projectileDelay = record.projectileDelay;

            // The wait objects are built once per record and reused for every shot.
            WaitForSeconds burstWFS = new WaitForSeconds(burstDelay);
            WaitForSeconds projWFS = new WaitForSeconds(projectileDelay);

            for (int ii = 0; ii < burstCount; ii++)
            {
                for (int jj = 0; jj < projectilesCount; jj++)
                {
                    ProjectileCore spawnedProjectile = SpawnProjectile(record.projectileToSpawn);
                    spawnedProjectiles.Add(spawnedProjectile);
                    yield return projWFS;
                }

                // After a burst's last projectile, both waits run, so bursts are separated by
                // projectileDelay plus burstDelay. With 2 bursts of 3 and both delays at 1 s, the
                // decrement comes 8 s after the first shot.
                yield return burstWFS;                
            }

            coroutinesActive--;
        }

        private ProjectileCore SpawnProjectile(GameObject projectileToSpawn)
        {
            // The prefab must carry ProjectileMover_TAArtyBallistic; its arcHeight becomes the
            // spawn height above the offset point.
            float initHeight = projectileToSpawn.GetComponent<ProjectileMover_TAArtyBallistic>().arcHeight;

            Vector3 spawnPos = GetSpawnPosition(initHeight);
            ProjectileCore spawnedProjectile = PoolsManager.active.projectilesPool.Instantiate(projectileToSpawn, spawnPos, Quaternion.identity, null);
            // Assigning every projectile to this controller's single ArtyTarget is what lets
            // DamageDataHandler recognise the damage as belonging to this tac aid.
            ProjectileAssignment asgn = new ProjectileAssignment(this, spawnedProjectile, target, target.ClaimIndividualTarget(null));
            spawnedProjectile.SetupProjectile(asgn, null, projectileToSpawn);

            return spawnedProjectile;
        }

        private void DamageDataHandler(ProjectileAssignment assignment, DamageData dmgData)
        {
            // Sums only TacAid-type assignments owned by this controller.
            if (assignment.assignType != ProjectileAssignment.eAssignType.TacAid || assignment.tacAid != this)
                return;

            totalDmgData += dmgData;
        }

        Vector3 GetSpawnPosition(float initHeight)
        {
            Vector3 targetPos = target.GetPosition();

            // When the caller has no closest spawn zone, the maximum corner of the map bounds is
            // used as the direction reference.
            SpawnZone closestSpawnZone = ZoneManager.active.spawnZones.FindClosestZoneForCommander(caller, targetPos, false);
            Vector3 zonePos;
            if (closestSpawnZone == null)
                zonePos = MapInfo.GetBounds().max;
            else
                zonePos = closestSpawnZone.core.position;

            Vector3 direction = Vector3.Normalize(zonePos - targetPos);
            // With offset 750, a target at the origin and a zone due +x, the point is (750,
            // arcHeight, 0) before the random spread.
            Vector3 intialPos = targetPos + direction * parameters.spawnOffset + Vector3.up * initHeight;

            intialPos = WPUtils.RandomizePosition(intialPos, 25, 25);
            return intialPos;
        }


        
    }
}
