/*
 * Periodically groups this skitter's free roaches into swarms. A coroutine started at scene setup
 * runs every 4 to 7 seconds. It first tries to build one combat swarm around a kernel roach plus a
 * few nearby free combat roaches, then tries one-roach support swarms for artillery, helicopter,
 * anti-air and HQ roaches. The timeWithoutNormalKernels counter grows while free combat roaches
 * wait without a swarm, and once it reaches 16 seconds any combat roach may serve as a kernel.
 */
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;
using System.Collections;
using L = meldefen.Regiments.AI.Roach.RoachUtils;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

namespace meldefen.Regiments.AI.Skitter
{
    public class SkitterSwarmOrganizer : SkitterBase
    {
        private float timeWithoutNormalKernels;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            this.StartCoroutine(this.SwarmFormationLogic());
        }

        private IEnumerator SwarmFormationLogic()
        {
            while (true)
            {
                // Range with ints excludes the upper bound, so the cluster cap is 3 or 4 roaches
                // besides the kernel, and the wait below is 4 to 7 seconds.
                bool combatSwarmFormed = this.TryFormCombatSwarm(out var freeRoachCount,
                    UnityEngine.Random.Range(3, 5));

                this.TryFormArtySwarm();
                this.TryFormHeloSwarm();
                this.TryFormAAASwarm();
                this.TryFormHQSwarm();
                
                var wait = UnityEngine.Random.Range(4, 8);

                // The counter grows only when no combat swarm formed although at least two free
                // combat roaches were available. For example, waits of 5, 6 and 7 seconds bring it
                // to 18, which passes the threshold of 16 in GetKernelRoach.
                if (combatSwarmFormed == false && freeRoachCount >= 2)
                {
                    this.timeWithoutNormalKernels += wait;
                }
                else
                {
                    this.timeWithoutNormalKernels = 0;
                }

                yield return new WaitForSeconds(wait);
            }
        }

        /// <summary>
        /// GetKernelRoach removes the kernel from freeRoaches, so the clusterizer cannot pick it
        /// again; it is appended to the swarm last.
        /// </summary>
        private bool TryFormCombatSwarm(out int freeRoachCount, int maxRoachCount)
        {
            var freeRoaches = this.roachLister.subordinateRoaches
                .FindAll(r => L.IsFreeRoach(r) && L.IsCombatRoach(r));

            freeRoachCount = freeRoaches.Count;
            if (freeRoaches.Count == 0)
                return false;

            var kernel = this.GetKernelRoach(freeRoaches);

            if (kernel == null)
                return false;

            bool newSwarmIsCompany = kernel.platoon.parameters.isCompany;

            // Company kernels gather roaches within creep distance 150 and max distance 300,
            // others within 300 and 600. Companies are left out of the cluster by default.
            var roaches = this.GetFreeRoachesCluster(kernel, freeRoaches, maxRoachCount,
                newSwarmIsCompany ? 150 : 300, newSwarmIsCompany ? 300 : 600);
            roaches.Add(kernel);

            this.swarmLister.FormSwarm(eSwarmType.Combat, roaches);
            return true;
        }

        /// <summary>
        /// Picks a kernel by priority: a company first, then a tank, then a combat-kernel roach.
        /// Only after 16 seconds of stalled formation does any combat roach qualify. The chosen
        /// roach is removed from the caller's list.
        /// </summary>
        private RoachAI GetKernelRoach(List<RoachAI> freeRoaches)
        {
            // The bigger the unit - the higher the priority
            var kernel = freeRoaches.Find(r => r.platoon.parameters.isCompany);

            if (kernel == null)
            {
                kernel = freeRoaches.Find(r => L.IsTankRoach(r));
            }

            if (kernel == null)
            {
                kernel = freeRoaches.Find(r => L.IsCombatKernelRoach(r));
            }

            if (kernel == null)
            {
                if (this.timeWithoutNormalKernels < 16)
                    return null;

                kernel = freeRoaches.Find(r => L.IsCombatRoach(r));
            }

            if (kernel == null)
                return null;

            freeRoaches.Remove(kernel);
            return kernel;
        }

        /// <summary>
        /// Returns at most maxCount roaches in clusterizer index order. The indices refer to
        /// roachesForCluster, not freeRoaches, which is why the filtered list is used for the
        /// lookup.
        /// </summary>
        private List<RoachAI> GetFreeRoachesCluster(RoachAI kernel, List<RoachAI> freeRoaches, int maxCount, float creepDistance, float maxDistance, bool includeCompanies = false)
        {
            var roachesForCluster = includeCompanies ? freeRoaches : freeRoaches.Where(r => !r.platoon.parameters.isCompany).ToList();

            Clusterizer clusterizer = new Clusterizer(kernel.position,
                roachesForCluster.Select(r => r.position).ToList(),
                creepDistance, maxDistance);

            
            List<RoachAI> output = new List<RoachAI>();

            for (int i = 0; i < Mathf.Min(maxCount, clusterizer.count); i++)
            {
                var idx = clusterizer.indices[i];
                output.Add(roachesForCluster[idx]);
            }

            return output;
        }

        private void TryFormArtySwarm()
        {
            this.TryFormSupportSwarm(eSwarmType.Artillery, L.IsArtyRoach);
        }

        private void TryFormHeloSwarm()
        {
            this.TryFormSupportSwarm(eSwarmType.Helo, L.IsHeloRoach);
        }

        private void TryFormAAASwarm()
        {
            this.TryFormSupportSwarm(eSwarmType.AAA, r => r.platoon.parameters.isAA);
        }

        private void TryFormHQSwarm()
        {
            this.TryFormSupportSwarm(eSwarmType.AAA, r => r.platoon.parameters.isHQ);
        }

        /// <summary>
        /// Forms one swarm from the first swarmSize free roaches that pass the check. With the
        /// default size of 1, each call forms at most one swarm, so each support type gains at most
        /// one swarm per cycle.
        /// </summary>
        private void TryFormSupportSwarm(eSwarmType swarmType, Func<RoachAI, bool> validityCheck, int swarmSize = 1)
        {
            var roaches = roachLister.subordinateRoaches
                .FindAll(r => L.IsFreeRoach(r) && validityCheck(r));

            if (roaches.Count >= swarmSize)
            {
                swarmLister.FormSwarm(swarmType, roaches.Take(swarmSize).ToList());
                roaches.RemoveRange(0, swarmSize);
            }
        }
    }
}
