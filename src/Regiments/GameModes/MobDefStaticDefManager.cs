/*
 * Places static defense forces across the evac zones once at setup and gives each resulting swarm
 * a static-defense mission. Setup builds a Spawner from the static-defense limits and works out a
 * point budget from the time limit, the zone count and the difficulty. It then allocates a force
 * under that budget and splits it among the zones with a placer centred on the attack spawns.
 * Last, it assigns veterancy to every platoon in the swarms it made.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.AI;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class MobDefStaticDefManager : StaticDefManagerBase<EvacZone>
    {
        private MobDefInitNexus nexus;

        protected Spawner spawner;

        protected void OnDestroy()
        {
            if (NullChecks.isNotNull(spawner))
                spawner.OnDestroy();
        }

        public void Setup(MobDefInitNexus nexus, Regiments.AI.Skitter.SkitterAI skitter, SpawnList spawnList)
        {
            this.nexus = nexus;

            spawner = new Spawner(spawnList, nexus.parameters.staticDefSpawnLimits);

            // The centre of mass of the attack spawns' core positions is the reference point
            // handed to the placer.
            Vector3 comPos = Math3d.Queries.GetCenterOfMass(nexus.zoneManager.atkSpawns.Select(z => z.core.position));

            DistributedSpawnPlacer<EvacZone> distributedSpawnPlacer = new DistributedSpawnPlacer<EvacZone>(nexus.zoneManager.evacZones, skitter.side, 200f, comPos);

            // Lerp clamps its t to 0..1, so a limit of 20 minutes or less gives 1, a limit of 60
            // or more gives 1.5, and 40 minutes gives 1.25.
            float timeMult = Mathf.Lerp(1, 1.5f, (nexus.gmSetup.timeLimitInMinutes - 20f) / 40f);
            // Example: 75 per zone times 1.25 times 4 zones gives 375 at multiplier 1, and about
            // 282 at 1.33, so a higher difficulty multiplier shrinks this budget.
            int budget = Mathf.RoundToInt(nexus.parameters.staticDefBudgetPerZone * timeMult * nexus.zoneManager.evacZones.Count * (1f / nexus.parameters.GetDifficultyMult(nexus.gmSetup.difficulty)));

            List<SpawnInstance> group = spawner.AllocateForceUnderBudget(budget);

            List<PCDGroup<EvacZone>> pcdGroups = distributedSpawnPlacer.SplitAndGetPCDs(group);

            List<SwarmAI> swarms = MakeSwarms(skitter, spawner, pcdGroups);


            vetAssigner = new VeterancyAssigner(nexus.parameters.GetAdjustedVetPercentages(nexus.gmSetup.difficulty));

            // Each swarm's roaches are flattened into one list of platoons, so veterancy is rolled
            // over the whole defense at once.
            vetAssigner.Assign(swarms.Select(s => s.roachLister.roaches.Select(r => r.platoon)).ToFlatList(), false);
        }

        protected override void AssignMission(SwarmAI swarm)
        {
            StaticDefMission staticDefMission = new StaticDefMission(false);
            swarm.SetMission(staticDefMission);
        }
    }
}
