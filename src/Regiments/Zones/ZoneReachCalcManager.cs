/*
 * Classifies each zone's reach for the blue and red sides as Far, Mid or Natural, based on its
 * distance to that side's nearest spawn zone. Init stores the zone list and runs the calculation.
 * A zone keeps its first value that is not Undefined, so later UpdateReach calls only fill in
 * zones that are still Undefined.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.Zones
{
    public class ZoneReachCalcManager : MonoBehaviour
    {
        protected List<ZoneCore> allZones;

        public void Init(List<ZoneCore> allZones)
        {
            this.allZones = allZones;
            UpdateReach();
        }

        /// <summary>
        /// Updates reach of all zones
        /// </summary>
        public void UpdateReach()
        {
            foreach (ZoneCore zone in allZones)
            {
                UpdateReach(zone.core);
            }
        }

        protected void UpdateReach(ZoneCore zone)
        {
            //blue
            UpdateReach(zone, eSides.Blue);
            //red
            UpdateReach(zone, eSides.Red);
        }

        protected void UpdateReach(ZoneCore zone, eSides alliedSide)
        {
            //skip update if we already have the reach setting
            if (alliedSide == eSides.Blue && zone.allyReach != eZoneReach.Undefined) { return; }
            if (alliedSide == eSides.Red && zone.enyReach != eZoneReach.Undefined) { return; }

            // The threshold is half the average of the play width and length, so a 2000 by 1000
            // map gives (1000 + 500) / 2 = 750.
            float distThreshold = (MapInfo.playWidth / 2 + MapInfo.playLength / 2) / 2;

            // Spawn zones of the side that are flagged to be ignored don't count; if none qualify,
            // Min on the empty sequence throws.
            float minDist = ZoneManager.active.spawnZones
                                        .Where((SpawnZone z) => z.core.allegiance.BelongsTo(alliedSide) && !z.ignoreForReachCalc)
                                        .ToList()
                                        .Min(s => s.core.queries.GetDistanceTo(zone.position));

            eZoneReach reach;

            // With a threshold of 750, a nearest spawn at 675 or more is Far, from 450 up to 675
            // is Mid, and anything nearer is Natural.
            if (minDist >= 0.9f * distThreshold) { reach = eZoneReach.Far; }
            else if (minDist >= 0.6f * distThreshold) { reach = eZoneReach.Mid; }
            else { reach = eZoneReach.Natural; }

            // Blue results go to allyReach and red results go to enyReach.
            if (alliedSide == eSides.Blue) { zone.allyReach = reach; }
            if (alliedSide == eSides.Red) { zone.enyReach = reach; }
        }

        public static ZoneReachCalcManager active => instance.instance;

        private static SceneSingletonAccessor<ZoneReachCalcManager> instance = new SceneSingletonAccessor<ZoneReachCalcManager>(false);
    }
}
