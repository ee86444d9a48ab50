/*
 * Configures a garrison: which sides may use it, its placement radius, spawn options, a patrol
 * route and preset platoon spawn events. In the editor outside play mode, OnValidate runs
 * UpdateState. UpdateState drops null events and, when preset spawns are enabled, rewrites each
 * remaining event to match this garrison's allegiance and garrison parameters.
 */
using meldefen.Regiments.GameModes;
using meldefen.Regiments.MissionScript;
using meldefen.Regiments.Platoons;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Mapping.GPPoints
{
    public class GarrisonComponent : MonoBehaviour
    {
        /// <summary>
        /// Set to a fresh GUID string whenever the component is reset.
        /// </summary>
        public string guid;
        public bool allowUnconnectedSupply;
        public bool allowUnconnectedSpawn;
        public bool allowedForBlue = true;
        public bool allowedForRed = true;
        public bool overrideDefaultRadius = false;
        public float placementRadius = 200;
        public bool overrideStageGarrisonBG = false;
        public bool useAutoSpawns = true;
        public WarfareGarrisonParameters garrisonParams;
        public bool usePresetSpawns = false;
        public List<SpawnPlatoonScriptEvent> presetSpawns;
        public MultiplePointArray patrolMPA;

        protected virtual void RegenGUID()
        {
            guid = Guid.NewGuid().ToString();
        }
        protected virtual void Reset()
        {
            RegenGUID();
        }
        /// <summary>
        /// Writes to points 0 and 1 directly, so the new MultiplePointArray must already hold at
        /// least two points; they are placed 25 units off the centre on every axis, in opposite
        /// directions.
        /// </summary>
        protected void AddPatrolMPA()
        {
            var go = new GameObject("PatrolMPA_" + WPUtils.GetRandomID());
            go.transform.SetParent(transform);
            go.transform.position = transform.position;
            patrolMPA = go.AddComponent<MultiplePointArray>();
            patrolMPA.points[0].transform.position = go.transform.position + Vector3.one * 25;
            patrolMPA.points[1].transform.position = go.transform.position - Vector3.one * 25;
        }

        protected virtual void OnValidate()
        {
            if (!Application.isEditor || Application.isPlaying)
                return;
            UpdateState();
        }

        public virtual void UpdateState()
        {
            // Null entries are removed first, so the loop below can dereference every event.
            if (presetSpawns != null)
                presetSpawns.RemoveAll(ps => ps == null);
            if (usePresetSpawns && presetSpawns.isNotNull())
                foreach (var eventScript in presetSpawns)
                {
                    AdjustScriptParameters(eventScript);
                }
        }

        /// <summary>
        /// Forces manual activation and the ServiceAI slot. The side is copied only when an
        /// InitialAllegianceComponent is on the same GameObject; otherwise the event keeps its own
        /// side. Without garrisonParams the camo override is turned off, but camo and decals keep
        /// their earlier values.
        /// </summary>
        protected virtual void AdjustScriptParameters(SpawnPlatoonScriptEvent pltSpawn)
        {
            pltSpawn.manualActivation = true;
            pltSpawn.commanderSlot = Regiments.eCommanderSlots.ServiceAI;
            var initial = GetComponent<InitialAllegianceComponent>();
            if (initial != null)
            {
                pltSpawn.side = initial.side; 
            }
            if (garrisonParams != null)
            {
                pltSpawn.overrideCamo = true;
                pltSpawn.camo = garrisonParams.camoParams;
                pltSpawn.decals = garrisonParams.decalParams;
            }
            else
            {
                pltSpawn.overrideCamo = false;
            }
            
        }

        private void OnDrawGizmos()
        {
            if (patrolMPA != null && patrolMPA.points.Count >= 2)
            {
                // A single null point skips the whole path. The route is raised five units and
                // drawn in white halved on every channel, alpha included.
                if (!patrolMPA.points.Exists(p => p == null)) 
                    Visualizer.basics(eVisType.Gizmo).Path(patrolMPA.points.Select(p => p.worldPos + Vector3.up * 5).ToList(), Color.white / 2, true);
            }
            // Bounds takes a full size, so a placementRadius of 200 gives a box that reaches 100
            // units to each side of the centre.
            if (overrideDefaultRadius && gameObject.IsSelected())
                Visualizer.basics(eVisType.Gizmo).BoundsXZ(new Bounds(transform.position + Vector3.up * 25, Vector3.one * placementRadius), Color.cyan / 2);
        }
    }
}
