/*
 * Holds the mode's four point groups and draws them in the editor gizmo pass. It draws objectives,
 * defender spawns, and main and flank attacker spawns with text hints, plus closest-distance lines
 * from each spawn group to the objectives. It also marks the centre of mass of the main attack
 * spawns in red with a "Def Facing" label. Nothing is drawn unless all four groups are assigned.
 */
using System.Linq;
using meldefen.Math3d;
using meldefen.Mapping.GPPoints;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class MobDefPA : PABase<GPMapPoint>
    {
        public MultiplePointArray objectives;
        public MultiplePointArray defSpawns;
        public MultiplePointArray atkMainSpawns;
        public MultiplePointArray atkFlankSpawns;

        private void OnDrawGizmos()
        {
            if (objectives == null || defSpawns == null || atkMainSpawns == null || atkFlankSpawns == null)
                return;

            DrawObjectives(objectives.points, objectives.color);
            // Objective hints are drawn in the defender spawns' colour.
            DrawHints(objectives.points, "MD_Obj", defSpawns.color);

            DrawSpawns(defSpawns.points, defSpawns.color);
            DrawHints(defSpawns.points, "MD_D", defSpawns.color);
            DrawClosestDistances(defSpawns.points, objectives.points, defSpawns.color);

            DrawSpawns(atkMainSpawns.points, atkMainSpawns.color);
            DrawHints(atkMainSpawns.points, "MD_A", atkMainSpawns.color);
            DrawClosestDistances(atkMainSpawns.points, objectives.points, atkMainSpawns.color);

            DrawSpawns(atkFlankSpawns.points, atkFlankSpawns.color);
            DrawHints(atkFlankSpawns.points, "MD_Af", atkFlankSpawns.color);
            DrawClosestDistances(atkFlankSpawns.points, objectives.points, atkFlankSpawns.color);

            Vector3 com = Queries.GetCenterOfMass(atkMainSpawns.points.Select(p => p.worldPos));
            Visualizer.primitives(eVisType.Gizmo).Point(com, Color.red, 25);
            GizmoText.DrawText("Def Facing", com, Color.red, 15);
        }
    }
}
