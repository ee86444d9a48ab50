/*
 * Debug spawner that forms a swarm for the commander at the configured side and slot between the
 * from and to points of the attached FromToPointArray, then assigns its mission through an
 * overridable step. By default the mission moves the swarm to the to point, and subclasses replace
 * AssignMission to give other orders.
 */
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.AI.Skitter;
using System.Collections.Generic;
using UnityEngine;
namespace meldefen.Regiments.AI.Swarm
{
    /// <summary>
    /// Spawns a platoon of choice. Useful for debugging
    /// </summary>
    [RequireComponent(typeof(FromToPointArray))]
    public class AIDebug_SpawnSwarm : AIDebugBase
    {

        public eSwarmType type;

        public List<PlatoonParameters> platoonParams;

        protected SkitterAI skitter;

        protected FromToPointArray parray;

        protected override void Awake()
        {
            base.Awake();
            parray = GetComponent<FromToPointArray>();
        }

        /// <summary>
        /// Editor-time refetch so the gizmo code finds the array before Awake runs.
        /// </summary>
        private void OnValidate()
        {
            parray = GetComponent<FromToPointArray>();
        }

        protected override void ExecuteScriptPayload()
        {
            var commander = CommandersManager.active.GetCommanderAtSlot(side, commanderSlot);
            skitter = commander.GetComponent<SkitterAI>();

            // Random positions from both points are passed together with the from point's radius.
            SwarmAI swarm = FormSwarm(skitter, type, platoonParams, parray.from.rndWorldPos, parray.to.rndWorldPos, parray.from.radius);

            AssignMission(swarm);
        }

        protected virtual void AssignMission(SwarmAI swarm)
        {
            IAIMission mission = new MoveToPositionMission(parray.to.worldPos);

            swarm.SetMission(mission);
        }

        void OnDrawGizmos()
        {
            parray.color = WPUtils.SideToColor(side);


            string text = "Swarm" + type.ToString();
            GizmoText.DrawText(text, parray.from.worldPos._XZ(), parray.color, 10, 20f);
        }
    }
}
