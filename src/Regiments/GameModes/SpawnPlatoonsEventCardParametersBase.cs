/*
 * Base for event cards that spawn a swarm. Subclasses pick the controlling skitter, the target
 * node and the candidate spawn zones. Spawn forms a combat swarm at the zone nearest the target,
 * gives it a take-objective mission, then assigns veterancy to its platoons.
 */
using meldefen.Regiments.AI;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Zones;
using MoreLinq;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public abstract class SpawnPlatoonsEventCardParametersBase : EventCardParametersBase
    {
        public float[] veterancyPercentages = new float[3] { 0.33f, 0.22f, 0.11f };
        public List<PlatoonParameters> platoons;
        public CamoParameters camoParams;
        public DecalParameters decalParams;

        protected abstract SkitterAI SelectSkitter();
        protected abstract NodeZone GetTargetNode();
        protected abstract List<SpawnZone> GetSpawns();

        protected void Spawn()
        {
            var mode = WarfareInitNexus.active;

            var candidates = GetSpawns();
            var target = GetTargetNode();

            // Picks the candidate zone closest to the target node's position; every platoon of the
            // swarm spawns there.
            var closest = candidates.MinBy(s => s.core.position.DistTo(target.core.position));
            var swarm = this.FormSwarm(SelectSkitter(), eSwarmType.Combat, platoons, closest);

            var mission = new TakeObjectiveMission(target);
            swarm.SetMission(mission);

            var assigner = new VeterancyAssigner(veterancyPercentages);
            // Veterancy is applied only after the swarm has formed, to the platoons behind its
            // roaches.
            var platoonsToVeterize = swarm.roachLister.roaches.Select(r => r.platoon).ToList();
            assigner.Assign(platoonsToVeterize, false);
        }

        protected virtual SwarmAI FormSwarm(SkitterAI skitter, eSwarmType swarmType, List<PlatoonParameters> platoonParams, SpawnZone spawnZone)
        {
            List<RoachAI> spawned = new List<RoachAI>();

            for (int i = 0; i < platoonParams.Count; i++)
            {
                // Each entry in platoonParams spawns one platoon at the zone's next spawn
                // position.
                var roach = SpawnRoach(skitter, spawnZone.GetNextSpawnPosition(), platoonParams[i]);
                spawned.Add(roach);
            }

            return skitter.swarmLister.FormSwarm(swarmType, spawned);
        }

        protected virtual RoachAI SpawnRoach(SkitterAI skitter, Vector3 position, PlatoonParameters pltParams)
        {
            if (skitter == null)
            {
                // A null skitter stops the spawn here with a UnityException, before any platoon
                // data is built.
                throw new UnityException("Skitter is null");
            }

            var data = new PlatoonConstructionData(pltParams, position);
            // Every platoon this card spawns shares the same camo and decal settings.
            data.camoParams = camoParams;
            data.decalParams = decalParams;

            var spawnedRoach = skitter.commander.platoonFactory.SpawnPlatoon(data);
            return spawnedRoach.GetComponent<RoachAI>();
        }
    }
}
