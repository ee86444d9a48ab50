/*
 * Spawns one attack group of RoachAI platoons into a single randomly chosen active spawn zone. The
 * internal Spawner first turns a price budget into a list of spawn proposals, and then each
 * proposal is spawned at its own random point inside that zone. The caller gets the spawned
 * platoons, a count that leaves out AA platoons, and the total price spent. OnDestroy must be
 * called when the swarm spawner is discarded so that the inner Spawner unhooks its platoon-removal
 * handler.
 */
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Skitter;

using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments
{

    public class AtkSwarmSpawner
    {
        protected Spawner pltSpawner;

        protected SkitterAI skitter;
        protected List<SpawnZone> spawnZones;

        public AtkSwarmSpawner(SkitterAI skitter, List<SpawnZone> spawnZones, SpawnList spawnList, SpawnLimits spawnLimits)
        {
            this.skitter = skitter;
            this.spawnZones = spawnZones;

            pltSpawner = new Spawner(spawnList, spawnLimits);
        }

        public void OnDestroy()
        {
            pltSpawner.OnDestroy();        
        }

        public List<RoachAI> SpawnGroup(float budget, out int spawnCount, out int budgetUsed)
        {
            // The budget is floored rather than rounded, so a budget of 12.9 allows spending only
            // 12.
            return SpawnGroup(Mathf.FloorToInt(budget), out spawnCount, out budgetUsed);
        }

        public List<RoachAI> SpawnGroup(int budget, out int spawnCount, out int budgetUsed)
        {
            budgetUsed = 0;
            spawnCount = 0;

            // One zone is picked for the whole group, so every platoon in this call lands in the
            // same zone, though each gets its own random point inside it.
            var spawnZone = spawnZones.Where((s) => s.isActiveAndEnabled).GetRandom();

            var proposals = pltSpawner.AllocateForceUnderBudget(budget);

            List<RoachAI> result = new List<RoachAI>();

            for (int i = 0; i < proposals.Count; i += 1)
            {

                Vector3 spawnPosition = spawnZone.core.queries.GetRandomPointInsideZone();

                RoachAI platoon = SpawnRoach(spawnPosition, proposals[i]);

                result.Add(platoon);

                // AA platoons still count toward the result list and the budget used, but
                // spawnCount leaves them out.
                if (!platoon.platoon.parameters.isAA)
                    spawnCount += 1;

                budgetUsed += proposals[i].price;
            }

            return result;
        }

         /// <summary>
         /// This is virtual so that a subclass can change how a single proposal is turned into a
         /// platoon.
         /// </summary>
         protected virtual RoachAI SpawnRoach(Vector3 position, SpawnInstance spawnRec)
        {
            return pltSpawner.SpawnRoach(skitter, spawnRec, position);
        }             
    }
}
