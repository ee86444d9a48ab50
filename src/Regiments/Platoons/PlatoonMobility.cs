/*
 * Samples the mobility map around a platoon to get its terrain mobility and cover, and leaves it
 * to subclasses to turn those readings into state and modifiers. OnCustomSpawnInit starts a
 * coroutine that calls the abstract UpdateTerrainModifiers about every 0.45 seconds. It also
 * subscribes to Teleported so that a teleport refreshes the readings at once. GetPlatoonwideData
 * merges the centre sample with a hexagonal set of offset samples using fixed priority rules.
 */
using meldefen.Mapping;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Math3d;

namespace meldefen.Regiments.Platoons
{
    public abstract class PlatoonMobility : PlatoonBaseClass
    {
        /// <summary>
        /// The offsets are shared by every platoon and built once by Construct.MakeHexagonalPattern
        /// with size 10.
        /// </summary>
        private static readonly List<Vector3> queryOffsets = Construct.MakeHexagonalPattern(Vector3.zero, 10f);

        protected const float updatePeriod = 0.45f;

        public bool isObstructed;
        public float obstacleVal;
        public int maxObstacleID;
        public bool isInActualObstacle;  // region polygon overlaps, no ignoring of self

        // Computed modifiers
        public bool isInCover { get; protected set; }
        public bool isNegCover { get; protected set; }
        /// <summary>
        /// Needs both an obstacle value above 0.1 and real polygon overlap.
        /// </summary>
        public bool isAffectedByObstacle => obstacleVal > 0.1f && isInActualObstacle;

        // Just get the readings
        public eMobility terrainMobility { get; protected set; }
        public eCover terrainCover { get; protected set; }
        public bool isOverLandableTerrain => terrainMobility != eMobility.Difficult && terrainCover == eCover.None;


        public virtual void OnCustomSpawnInit()
        {
            events.Teleported += OnTeleported;
            StartCoroutine(UpdateCoroutine());
        }

        /// <summary>
        /// Unsubscribes so that teleports no longer reach a disabled module.
        /// </summary>
        private void OnDisable()
        {
            events.Teleported -= OnTeleported;
        }

        protected virtual void OnTeleported()
        {
            UpdateTerrainModifiers();
        }

        private IEnumerator UpdateCoroutine()
        {
            // The random addition gives each platoon a slightly different period. The first yield
            // delays the first update by one frame.
            var wfs = new WaitForSeconds(updatePeriod + Random.Range(0f, 0.06f));
            yield return null;
            while (true)
            {
                UpdateTerrainModifiers();
                yield return wfs;
            }
        }

        // Update terrain-related modifiers, like covers and mobility modifiers
        protected abstract void UpdateTerrainModifiers();

        private void OnDrawGizmos()
        {
            GizmoText.DrawText("Mobility: " + terrainMobility.ToString(), platoon.GetPosition(), Color.white, 12, 12);
            GizmoText.DrawText("Cover: " + terrainCover.ToString(), platoon.GetPosition(), Color.white, 12, 30);
            GizmoText.DrawText(string.Format("Obstacle: {0} ({1}, {2})", isObstructed, obstacleVal, maxObstacleID), platoon.GetPosition(), Color.white, 12, 45);
        }

        protected void GetPlatoonwideData(Vector3 position, out eMobility mobility, out eCover cover)
        {
            MobilityMap map = MobilityMap.active;

            map.GetData(position, out mobility, out cover);

            for(int i = 0; i < queryOffsets.Count; i++)
            {
                map.GetData(position + queryOffsets[i], out eMobility offsetMob, out eCover offsetCover);

                mobility = GetMobilityFallthrough(mobility, offsetMob);
                cover = GetCoverFallthrough(cover, offsetCover);
            }
        }

        protected eMobility GetMobilityFallthrough(eMobility current, eMobility query)
        {
            // A road sample anywhere wins. Otherwise a Difficult reading is replaced by the first
            // non-Difficult sample, which is then kept. Example: centre Difficult, then offsets
            // Difficult and RoadOverride, gives RoadOverride.
            if (query == eMobility.RoadOverride) return eMobility.RoadOverride;
            if (current == eMobility.Difficult && query != eMobility.Difficult) return query;
            return current;
        }

        protected eCover GetCoverFallthrough(eCover current, eCover query)
        {
            // Urban anywhere wins, Forest beats anything except Urban, and other samples never
            // change the reading. Example: centre None, then offsets Forest and Urban, gives
            // Urban.
            if (query == eCover.Urban) return eCover.Urban;
            if (current != eCover.Urban && query == eCover.Forest) return eCover.Forest;
            return current;
        }
    }
}
