/*
 * Each Spawner owns one spawn list and, optionally, its own mutable copy of spawn limits.
 * AllocateForceUnderBudget repeatedly draws affordable, limit-allowed records until nothing else
 * fits, and it decrements the limits as it draws. The SpawnPlatoon and SpawnRoach overloads then
 * build each platoon through the commander's factory, applying the unit-count override and
 * reference camo and decals when needed. Spawned platoons are tracked, and the static
 * PlatoonRemoved subscription returns their limit slot when they are removed. For that reason,
 * OnDestroy must be called to unsubscribe.
 */
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Platoons;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Random = UnityEngine.Random;

namespace meldefen.Regiments
{
    // General class that handles spawning of groups from SpawnLists
    public class Spawner
    {
        private SpawnLimitsInstance limits;
        private SpawnList spawnList;
        private List<SpawnArticle> spawnRecords;
        private CamoParameters camoParams;
        private DecalParameters decalParams;
        /// <summary>
        /// Scratch buffer sized to the record count. It is refilled on each FindRecordUnderBudget
        /// call, so no allocation happens per draw.
        /// </summary>
        private SpawnArticle[] spawnRecArray;
        private List<PlatoonCore> spawnedPlatoons;

        public Spawner(WarfareBattlegroupBase bgParams)
        {
            spawnList = bgParams.spawnList;
            spawnList.PrewarmPlatoons();

            spawnRecords = spawnList.records;

            limits = bgParams.spawnLimits == null ? null : new SpawnLimitsInstance(bgParams.spawnLimits);

            camoParams = bgParams.camoParams;
            decalParams = bgParams.decalParams;

            spawnRecArray = new SpawnArticle[spawnRecords.Count];

            spawnedPlatoons = new List<PlatoonCore>();

            // This is a static event, so the handler keeps this spawner reachable until OnDestroy
            // removes it.
            PlatoonEvents.PlatoonRemoved += PlatoonRemovedHandler;
        }

        public Spawner(SpawnList spawnList, SpawnLimits spawnLimits = null)
        {
            this.spawnList = spawnList;
            spawnList.PrewarmPlatoons();

            spawnRecords = spawnList.records;

            limits = spawnLimits == null ? null : new SpawnLimitsInstance(spawnLimits);

            // In this constructor, camo and decals come from the list's reference task force,
            // whereas the other constructor takes them from the battlegroup.
            camoParams = spawnList.refTF.camoParams;
            decalParams = spawnList.refTF.decalParams;

            spawnRecArray = new SpawnArticle[spawnRecords.Count];

            spawnedPlatoons = new List<PlatoonCore>();

            PlatoonEvents.PlatoonRemoved += PlatoonRemovedHandler;
        }

        public void OnDestroy()
        {
            PlatoonEvents.PlatoonRemoved -= PlatoonRemovedHandler;
        }

        void PlatoonRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            // Only platoons spawned by this instance give a slot back, so removals from other
            // spawners leave these limits unchanged.
            if(limits != null && spawnedPlatoons.Exists((p) => p == plt))
                limits.FreeUpLimits(plt.parameters);

            spawnedPlatoons.Remove(plt);
        }


        /// <summary>
        /// The limits are reduced at allocation time, not at spawn time. Example: with a budget of
        /// 10 and prices of 4 and 7, drawing 7 leaves 3, nothing fits, and the result uses 7.
        /// Drawing 4 first leaves 6, then another 4 leaves 2, which uses 8.
        /// </summary>
        public List<SpawnInstance> AllocateForceUnderBudget(int budget)
        {
            List<SpawnInstance> result = new List<SpawnInstance>();

            int budgetUsed = 0;

            while (budgetUsed < budget)
            {
                int budgetLeft = budget - budgetUsed;

                SpawnInstance spawnRec = FindRecordUnderBudget(budgetLeft);

                if (spawnRec == null)
                    break;

                result.Add(spawnRec);
                if(limits != null)
                    limits.ReduceLimits(spawnRec.platoon);
                budgetUsed += spawnRec.price;
            }                        

            return result;
        }

        public PlatoonCore SpawnPlatoon(Commander commander, SpawnInstance spawnRec, PlatoonConstructionData pcd)
        {
            // The override is written into the construction data, so it replaces whatever unit
            // count pcd already held.
            if (spawnRec.overrideMaxUnitCount)
            {
                pcd.maxUnitCount.value = spawnRec.maxUnitCount;
            }

            return SpawnPlatoon(commander, pcd);
        }

        public PlatoonCore SpawnPlatoon(Commander commander, PlatoonConstructionData pcd)
        {

            // Camo and decals are filled in only when neither was set and the reference task force
            // asks for the override.
            if(pcd.camoParams == null && pcd.decalParams == null && spawnList.refTF != null && spawnList.refTF.overrideCamoNDecals)
            {
                pcd.camoParams = camoParams;
                pcd.decalParams = decalParams;
            }

            PlatoonCore plt = commander.platoonFactory.SpawnPlatoon(pcd);

            spawnedPlatoons.Add(plt);

            return plt;
        }

        public RoachAI SpawnRoach(SkitterAI skitter,  SpawnInstance spawnRec, Vector3 pos)
        {
            return SpawnRoach(skitter, spawnRec, new PlatoonConstructionData(spawnRec.platoon, pos));
        }

        public RoachAI SpawnRoach(SkitterAI skitter, SpawnInstance spawnRec, PlatoonConstructionData pcd)
        {
            // The RoachAI component is read from the spawned platoon's game object. If it is
            // absent, Unity's GetComponent returns null.
            return SpawnPlatoon(skitter.commander, spawnRec, pcd).GetComponent<RoachAI>();
        }

        public RoachAI SpawnRoach(SkitterAI skitter, PlatoonConstructionData pcd)
        {
            return SpawnPlatoon(skitter.commander, pcd).GetComponent<RoachAI>();
        }


        private SpawnInstance FindRecordUnderBudget(float budget)
        {
            int ctr = 0;

            for (int i = 0; i < spawnRecords.Count; i++)
            {
                if (IsValidRecord(spawnRecords[i], budget))
                {
                    spawnRecArray[ctr] = spawnRecords[i];
                    ctr += 1;
                }
            }

            if (ctr == 0)
                return null;

            return SpawnList.SelectRandomElementWeighted(spawnRecArray, ctr).GetSpawnInstance();
        }

        private bool IsValidRecord(SpawnArticle spawnRec, float budget)
        {
            PlatoonParameters platoon = spawnRec.platoon;

            // The price is checked first. The limits are consulted only for records the remaining
            // budget can afford.
            if (spawnRec.price > budget)
                return false;

            // do we accept this platoon-type?
            if (limits == null)
                return true;

            return limits.CheckPlatoon(platoon);
        }
    }
}
