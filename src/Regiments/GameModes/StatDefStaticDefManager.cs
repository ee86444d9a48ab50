/*
 * Places the defender's static garrison around the objective zones. Setup builds a Spawner from
 * the spawn list and limits, then computes a budget from the time limit, objective count and
 * difficulty. It allocates a force under that budget, splits it across objectives with a placer
 * aimed from the attacker main spawns, and creates swarms whose platoons then get veterancy. Each
 * swarm receives a StaticDefMission, and the spawner is released when the component is destroyed.
 */
using System.Linq;
using meldefen.Math3d;
using meldefen.Regiments.AI;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class StatDefStaticDefManager : StaticDefManagerBase<ObjectiveZone>
    {
        private StatDefInitNexus nexus;
        protected Spawner spawner;

        protected void OnDestroy()
        {
            // The spawner exists only after Setup, hence the guard.
            if (spawner.IsNotNull()) spawner.OnDestroy();
        }

        public void Setup(StatDefInitNexus nexus, SkitterAI skitter, SpawnList spawnList)
        {
            this.nexus = nexus;
            this.spawner = new Spawner(spawnList, nexus.parameters.staticDefSpawnLimits);

            // Centre of mass of the attacker main spawn zones, given to the placer as the
            // principal attack direction.
            var principalAtkDir = Queries.GetCenterOfMass(nexus.zoneManager.atkSpawns.Select(z => z.core.position));

            var pcdPlacer = new DistributedSpawnPlacer<ObjectiveZone>(nexus.zoneManager.objZones, skitter.side,
                200, principalAtkDir);

            //Budget modifier
            var timeRangeMod =
                Mathf.Lerp(1, 1.5f, (nexus.gmSetup.timeLimitInMinutes - 20f) / (60 - 20));
            // Lerp clamps, so time limits of 20 minutes or less give a modifier of 1 and 60 or
            // more give 1.5. For example, 40 minutes gives 1.25; with 75 per zone, three
            // objectives and a multiplier of 1.15, the budget is 75 × 1.25 × 3 / 1.15 ≈ 244.6,
            // rounded to 245. Higher multipliers shrink the garrison.
            var finalBudget = Mathf.RoundToInt(
                nexus.parameters.staticDefBudgetPerZone * timeRangeMod *
                nexus.zoneManager.objZones.Count *
                (1 / nexus.parameters.GetDifficultyMult(nexus.gmSetup.difficulty)));
            //Swarm creation
            var spawnsForOneSwarm = spawner.AllocateForceUnderBudget(finalBudget);
            var pcdGroups =
                pcdPlacer
                    .SplitAndGetPCDs(spawnsForOneSwarm);
            var swarmAIs = MakeSwarms(skitter, spawner, pcdGroups);
            vetAssigner = new VeterancyAssigner(nexus.parameters.GetAdjustedVetPercentages(nexus.gmSetup.difficulty));
            // Platoons from all swarms are flattened into one list, so veterancy is assigned
            // across the whole garrison.
            vetAssigner.Assign(swarmAIs.Select(s => s.roachLister.roaches.Select(r => r.platoon)).ToFlatList());
        }

        protected override void AssignMission(SwarmAI swarm)
        {
            var mission = new StaticDefMission();
            swarm.SetMission(mission);
        }
    }
}
