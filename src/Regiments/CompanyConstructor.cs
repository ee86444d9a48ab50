/*
 * Builds the subordinate slave platoons of a company around a leader platoon that is already
 * spawned. The constructor stores the commander, the leader and the leader's construction data,
 * and finds the leader's company-leader module. For each slave parameter set in the leader's
 * parameters, Construct derives construction data from the leader's, spawns the platoon through
 * the commander's factory, and links it to the leader module in both directions. It then teleports
 * the platoon to a spawn-column or formation position. ResolveCoyUnitCounts splits a total unit
 * count across leader and slaves into the array Construct accepts as pltCounts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Modules;
using meldefen.Regiments.Commanders;

namespace meldefen.Regiments
{
    public class CompanyConstructor
    {
        protected Commander commander;
        protected PlatoonCore leader;
        protected PlatoonCoyLeaderModule leaderModule;
        protected PlatoonConstructionData leaderPCD;
        /// <summary>
        /// Unit counts per platoon, with the leader at index 0 and slave i at index i + 1, as
        /// ResolveCoyUnitCounts produces them. When null, slave unit counts are left unset.
        /// </summary>
        protected int[] pltCounts;
        
        public CompanyConstructor(Commander commander, PlatoonCore leader, PlatoonConstructionData leaderPCD, int[] pltCounts = null)
        {
            this.commander = commander;
            this.leader = leader;
            this.leaderPCD = leaderPCD;
            this.pltCounts = pltCounts;

            this.leaderModule = leader.GetComponentInChildren<PlatoonCoyLeaderModule>();
        }

        public List<PlatoonCore> Construct(PlatoonConstructionData coypcd)
        {
            var pltCores = new List<PlatoonCore>();

            for (int i = 0; i < leader.parameters.slavePlts.Count; i++)
            {
                // A slave whose share is zero is not spawned at all, so the returned list can be
                // shorter than slavePlts.
                if (pltCounts != null && pltCounts[i + 1] == 0) continue;

                var sPltParams = leader.parameters.slavePlts[i];
                var sPltData = new PlatoonConstructionData(sPltParams, leaderPCD.position, leaderPCD.rotation);
                // Slaves start at the leader's position and rotation, and CopyToSlave gives them
                // its modes, camo, voice and veterancy.
                leaderPCD.CopyToSlave(sPltData);

                if (pltCounts != null)
                {
                    sPltData.unitCount.value = pltCounts[i + 1];
                }

                // Capacity comes from the slave's own parameters, not the leader's.
                sPltData.maxUnitCount.value = sPltParams.maxUnitCount;

                sPltData.pltType = PlatoonConstructionData.ePltType.Slave;
                sPltData.pltStack = leader.stack;
                sPltData.leader = leader;

                sPltData.callsign.value = leader.callsign;

                var sPltCore = commander.platoonFactory.SpawnPlatoonCore(sPltData, "_PltSlave");
                var sPltModule = sPltCore.GetComponentInChildren<PlatoonCoySlaveModule>();

                // The slave is pointed at the leader module, and the leader registers it, before
                // any position is asked of the leader module.
                sPltModule.Init(leaderModule);
                leaderModule.AddSlave(sPltCore);

                // Shop spawns line up in a spawn column; all other spawns go straight to their
                // formation position.
                if (coypcd.isShopSpawn)
                {
                    sPltCore.Teleport(leaderModule.GetSpawnColumnPos(sPltCore));
                }
                else
                {
                    sPltCore.Teleport(leaderModule.GetFormPos(sPltCore));
                }

                pltCores.Add(sPltCore);
            }

            return pltCores;
        }

        public static int[] ResolveCoyUnitCounts(PlatoonConstructionData pcd)
        {
            // One entry for the leader plus one entry per slave.
            int pltNr = 1 + pcd.pltParams.slavePlts.Count;
            
            int unitCount = pcd.unitCount.value;
            int[] unitCounts = new int[pltNr];
            for (int i = 0; i < pltNr; i++)
            {
                // Greedy fill in order: each platoon takes up to its maxUnitCount from what
                // remains. A total of 10 with caps 4, 4, 4 gives [4, 4, 2]. A total of 15 gives
                // [4, 4, 4], and the extra 3 are not placed.
                int pltUnits = Mathf.Min(unitCount, i == 0 ? pcd.pltParams.maxUnitCount : pcd.pltParams.slavePlts[i - 1].maxUnitCount);
                unitCounts[i] = pltUnits;
                unitCount -= pltUnits;
            }

            return unitCounts;
        }
    }
}
