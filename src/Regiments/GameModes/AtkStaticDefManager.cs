/*
 * Spawns the defender's static defences at game start from one budget, split between a main force
 * around the objectives and a smaller flank force. Both budgets scale with difficulty and attacker
 * count. The forces are placed relative to the attackers' center of mass, turned into swarms under
 * the given AI, and then given veterancy. Setup needs the nexus zone manager to already hold
 * objectives and attacker spawns.
 */
using meldefen.Math3d;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using System;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class AtkStaticDefManager : StaticDefManagerBase<ObjectiveZone>
    {
        private AtkInitNexus nexus;
        protected Spawner spawner;
        protected Spawner flankSpawner;

        protected void OnDestroy()
        {
            spawner.OnDestroy();
        }

        public void Setup(AtkInitNexus nexus, SkitterAI skitter, SpawnList spawnList)
        {
            this.nexus = nexus;
            var parameters = nexus.parameters;

            spawner = new Spawner(spawnList, parameters.staticDefSpawnLimits);
            flankSpawner = new Spawner(spawnList, parameters.flankDefSpawnLimits);
            // Veterancy shares are the difficulty-scaled percentages from the parameters.
            vetAssigner = new VeterancyAssigner(parameters.GetAdjustedVetPercentages(nexus.gmSetup.difficulty));

            float dm = parameters.GetDifficultyMult(nexus.gmSetup.difficulty);
            float am = parameters.GetAttackersMult(nexus.gmSetup.attackerCount);

            // position middle


            float flankDefMult = UnityEngine.Random.Range(.2f, .33f);
            Vector3 atkCM = nexus.zoneManager.atkSpawns.Select(z => z.core.position).GetCenterOfMass();

            // The flank takes a random 20 to 33 percent, and the two budgets are rounded
            // separately: a pre-split product of 2100 with flankDefMult .25 gives 1575 here and
            // 525 for the flank.
            int budget = Mathf.RoundToInt(parameters.staticDefBudget * dm * am * GLOBALOVERRIDES.START_DP_MOD * (1 - flankDefMult));
            var fl = spawner.AllocateForceUnderBudget(budget);
            // The main force is spread over the objectives within the placement radius, with the
            // attackers' center of mass as reference.
            var posSpawnPlacer = new DistributedSpawnPlacer<ObjectiveZone>(nexus.zoneManager.objectives, skitter.side,
                parameters.staticDefPlacementRadius, atkCM);
            var pcds = posSpawnPlacer.SplitAndGetPCDs(fl);
            var swarms = MakeSwarms(skitter, spawner, pcds);

            int flankBudget = Mathf.RoundToInt(parameters.staticDefBudget * dm * am * GLOBALOVERRIDES.START_DP_MOD * flankDefMult);
            var flfl = flankSpawner.AllocateForceUnderBudget(flankBudget);
            // Flank units are placed away from the objectives by a distance taken from
            // flankDefPlacementOffset.
            var FlankSpawnPlacer = new FlankPositionsSpawnPlacer<ObjectiveZone>(nexus.zoneManager.objectives, skitter.side,
                parameters.staticDefPlacementRadius, parameters.flankDefPlacementOffset, atkCM);
            var flpcds = FlankSpawnPlacer.SplitAndGetPCDs(flfl);
            var flisSwarms = MakeSwarms(skitter, spawner, flpcds);

            // vets
            vetAssigner.Assign(swarms.Select(s => s.roachLister.roaches.Select(r => r.platoon)).ToFlatList());
            // Veterancy is assigned only once both forces exist, over every swarm's platoons
            // flattened into one list, main force first and then the flank.
            vetAssigner.Assign(flisSwarms.Select(s => s.roachLister.roaches.Select(r => r.platoon)).ToFlatList());
        }
    }
}
