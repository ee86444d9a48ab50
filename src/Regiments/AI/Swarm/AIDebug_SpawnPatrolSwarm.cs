/*
 * Debug spawner that, when its script payload runs, forms a swarm for the commander at the
 * configured side and slot, starting near the first point of the attached MultiplePointArray, and
 * hands it a patrol mission built from that same array. In the editor it draws the array as a
 * closed loop coloured by side and labels it with the swarm type.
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
    [RequireComponent(typeof(MultiplePointArray))]
    public class AIDebug_SpawnPatrolSwarm : AIDebugBase
    {
        private Skitter.SkitterAI skitter;
        public eSwarmType type;

        public List<PlatoonParameters> platoonParams;

        MultiplePointArray parray;

        protected override void Awake()
        {
            base.Awake();
            parray = GetComponent<MultiplePointArray>();
        }

        /// <summary>
        /// Refetches the array in the editor so OnDrawGizmos has it even when Awake has not run.
        /// </summary>
        private void OnValidate()
        {
            parray = GetComponent<MultiplePointArray>();
        }

        protected override void ExecuteScriptPayload()
        {
            var commander = CommandersManager.active.GetCommanderAtSlot(side, commanderSlot);
            skitter = commander.GetComponent<SkitterAI>();

            SwarmAI swarm = FormSwarm(skitter, type, platoonParams, parray.points[0].rndWorldPos);

            IAIMission mission = new PatrolMission(parray);

            swarm.SetMission(mission);
        }

        void OnDrawGizmos()
        {
            parray.color = WPUtils.SideToColor(side);

            for (int i = 0; i < parray.points.Count; i++)
            {
                // The modulo wraps the last point back to the first, closing the loop.
                Visualizer.primitives(eVisType.Gizmo).Line(parray.points[i].worldPos, parray.points[(i + 1) % parray.points.Count].worldPos, parray.color);
            }

            string text = "SwarmPatrol_" + type.ToString();
            GizmoText.DrawText(text, parray.points[0].worldPos._XZ(), parray.color, 10, 20f);
        }
    }
}
