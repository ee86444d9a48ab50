/*
 * Holds the four point categories of a static-defense layout, each as a MultiplePointArray that
 * the zone manager reads during setup: objectives, defender spawns, attacker main spawns and
 * attacker flank spawns. In the editor it draws every category with its own colour and hint
 * prefix, calls DrawClosestDistances from each spawn category to the objectives, and adds a red
 * "Def Facing" marker.
 */
using System.Linq;
using meldefen.Mapping.GPPoints;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class StatDefPA : PABase<GPMapPoint>
    {
        public MultiplePointArray objectives;
        public MultiplePointArray defSpawns;

        public MultiplePointArray atkMainSpawns;
        public MultiplePointArray atkFlankSpawns;

        private void OnDrawGizmos()
        {
            // Nothing is drawn until all four arrays are assigned.
            if (objectives == null || defSpawns == null || atkMainSpawns == null ||
                atkFlankSpawns == null) return;

            DrawObjectives(objectives.points, objectives.color);
            DrawHints(objectives.points, "SD_Obj", defSpawns.color, 12);

            DrawSpawns(defSpawns.points, defSpawns.color);
            DrawHints(defSpawns.points, "SD_D", defSpawns.color, 12);
            DrawClosestDistances(defSpawns.points, objectives.points, defSpawns.color);

            DrawSpawns(atkMainSpawns.points, atkMainSpawns.color);
            DrawHints(atkMainSpawns.points, "SD_A", atkMainSpawns.color, 12);
            DrawClosestDistances(atkMainSpawns.points, objectives.points, atkMainSpawns.color);

            DrawSpawns(atkFlankSpawns.points, atkFlankSpawns.color);
            DrawHints(atkFlankSpawns.points, "SD_Af", atkFlankSpawns.color, 12);
            DrawClosestDistances(atkFlankSpawns.points, objectives.points, atkFlankSpawns.color);

            // The marker sits at the centre of mass of the attacker main spawn positions, whether
            // or not they are enabled.
            var defensePos = Queries.GetCenterOfMass(atkMainSpawns.points.Select(p => p.worldPos));
            Visualizer.primitives().Point(defensePos, Color.red, 25);
            GizmoText.DrawText("Def Facing", defensePos, Color.red, 15, 60);
        }
    }
}
