/*
 * Wraps a TwoLineFormation for one swarm: roaches are added and removed by their platoons, the
 * origin moves whenever UpdateOrigin is called, and a roach's slot is snapped onto the navigation
 * mesh before being returned.
 */
using meldefen.Formations;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.Navigation;
using System;
using UnityEngine;

namespace meldefen.Regiments.AI.Swarm
{
    public class SwarmFormation
    {
        protected TwoLineFormation formationShape;

        protected float formationWidth;
        protected SwarmAI swarm;

        public eNavQueryType queryMode;

        public SwarmFormation(SwarmAI swarm, int capacity, float width, eNavQueryType queryMode)
        {
            formationWidth = width;
            this.swarm = swarm;
            formationShape = new TwoLineFormation(capacity);
            this.queryMode = queryMode;
        }

        public void AddRoach(RoachAI roach)
        {
            formationShape.AddPlatoon(roach.platoon);
        }

        public void RemoveRoach(RoachAI roach)
        {
            formationShape.RemovePlatoon(roach.platoon);
        }

        public void UpdateOrigin(Vector3 pos, Quaternion rot)
        {
            // The width is passed as a uniform scale on all three axes.
            formationShape.SetFormationOrigin(pos, rot, Vector3.one * formationWidth);
        }

        public void OnDrawGizmos()
        {
            formationShape.Visualize(eVisType.Gizmo);
        }

        public Vector3 GetPosition(RoachAI roach)
        {
            Vector3 p = formationShape.GetPoint(roach.platoon).position;
            // Uses the query mode given at construction, which SwarmFormationManager sets to Land.
            return GetPositionInFormation(p, queryMode);
        }

        public Vector3 GetPosition(RoachAI roach, Matrix4x4 customMatrix)
        {
            Vector3 p = formationShape.GetPoint(roach.platoon, customMatrix).position;
            return GetPositionInFormation(p, queryMode);
        }

        /// <summary>
        /// Searches within formationWidth first and, failing that, five times that radius; with a
        /// width of 400 that is 400 then 2000 units, and an exception follows if neither finds a
        /// point.
        /// </summary>
        private Vector3 GetPositionInFormation(Vector3 formationPos, eNavQueryType queryType)
        {
            if (!UNavMeshManager.active.TryGetPosition(formationPos, out var p, formationWidth, queryType))
            {
                if (!UNavMeshManager.active.TryGetPosition(formationPos, out p, formationWidth * 5, queryType))
                    throw new Exception("Failed to get NavMesh-aligned point");
            }
            return p;
        }
    }
}
