/*
 * Cycles the evac zones so that up to maxSimulatenousZones are Active or Enabled at a time. Each
 * new zone is drawn in shuffled order, without reuse until the pool runs out. Setup wraps every
 * evac zone in a ShuffleRecord and waits for the Normal input state, which turns on updates and
 * does the first shuffle. On each update outside deployment with a free slot, the first unused
 * Disabled or Drained record is enabled and counted in zonesUsed, which MobDefVPModule reads. If
 * no such record exists, the pool is reshuffled.
 */
using meldefen.Regiments.Zones;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class MobDefZoneMonitor : SceneBehaviour
    {
        public static MobDefZoneMonitor active => _accessor.instance;
        private static SceneSingletonAccessor<MobDefZoneMonitor> _accessor = new SceneSingletonAccessor<MobDefZoneMonitor>(false);

        /// <summary>
        /// Never reset after Setup, so it keeps counting across reshuffles.
        /// </summary>
        public int zonesUsed { get; protected set; }

        private List<ShuffleRecord> shuffle;
        private MobDefInitNexus nexus;

        private bool allowUpdates;

        public void Setup(MobDefInitNexus nexus)
        {
            this.nexus = nexus;

            shuffle = new List<ShuffleRecord>();

            nexus.zoneManager.evacZones.ForEach(z => shuffle.Add(new ShuffleRecord(z)));

            zonesUsed = 0;

            InputStateController.active.StateChanged += StateChanged;
        }

        private void StateChanged(InputStateController.eInputState state)
        {
            if(state == InputStateController.eInputState.Normal)
            {
                allowUpdates = true;
                ShuffleZones();

                InputStateController.active.StateChanged -= StateChanged;
            }
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();

            int activeZoneCount = GetActiveAndEnabledZonesCount();

            if (GameQueries.isInDeployment || !allowUpdates)
                return;

            // At most one zone is enabled per update, so filling two free slots takes two updates.
            if(activeZoneCount < nexus.parameters.maxSimulatenousZones)
            {
                // Only zones in the Disabled or Drained state qualify for reuse. Zones in other
                // states are left alone.
                ShuffleRecord sr = shuffle.Find(s => s.wasUsed == false && (s.zone.state == EvacZone.eCapZoneState.Disabled || s.zone.state == EvacZone.eCapZoneState.Drained));

                if(sr != null)
                {
                    sr.zone.Enable();
                    sr.wasUsed = true;
                    zonesUsed++;
                }
                else
                {
                    // A reshuffle clears wasUsed only on idle zones, so a later update can draw
                    // from them again.
                    ShuffleZones();
                    return;
                }
            }
        }

        private void ShuffleZones()
        {
            // Randomises the order in which the Find above picks the next zone.
            shuffle.Shuffle();

            foreach (ShuffleRecord sr in shuffle)
            {
                if (sr.zone.state == EvacZone.eCapZoneState.Disabled || sr.zone.state == EvacZone.eCapZoneState.Drained)
                {
                    sr.wasUsed = false;
                    // Deactivates the core GameObject of each idle zone as its record is returned
                    // to the pool.
                    sr.zone.core.SetActive(false);
                }
            }
        }

        public int GetActiveAndEnabledZonesCount()
        {
            int result = 0;

            for (int i = 0; i < shuffle.Count; i++)
            {
                // Disabled, Drained and any other states are not counted.
                if (shuffle[i].zone.state == EvacZone.eCapZoneState.Active || shuffle[i].zone.state == EvacZone.eCapZoneState.Enabled)
                    result++;
            }

            return result;
        }

        private class ShuffleRecord
        {
            public EvacZone zone;
            public bool wasUsed;

            public ShuffleRecord(EvacZone zone)
            {
                this.zone = zone;
                this.wasUsed = false;
            }
        }
    }
}
