/*
 * Holds the hand-placed point sets for one attack map layout: objectives, defender and defender
 * flank spawns, attacker spawns, and obstacle lines. In the editor it draws each set with a label,
 * the closest distances from attacker spawns to objectives, and the attackers' center of mass
 * marked as the facing reference for the defence.
 */
using meldefen.Mapping.GPPoints;
using meldefen.Math3d;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class AtkPA : PABase<GPMapPoint>
    {
        public MultiplePointArray objectives;
        public List<ObstacleLines> obstacleLines;
        public MultiplePointArray defSpawns;
        public MultiplePointArray defFlankSpawns;
        public MultiplePointArray atkSpawns;

        private void AddObstacleLine()
        {
            // Each obstacle line is a new child object with a random ID in its name, appended to
            // obstacleLines.
            GameObject oGO = new GameObject("ObstacleLine_" + WPUtils.GetRandomID());
            oGO.transform.SetParent(this.transform);
            var obsLine = oGO.AddComponent<ObstacleLines>();
            obstacleLines.Add(obsLine);
        }

        protected virtual void OnDrawGizmos()
        {
            // Drawing stops if any of the four point sets is unassigned.
            if (objectives == null || defSpawns == null || defFlankSpawns == null || atkSpawns == null)
                return;

            DrawObjectives(objectives.points, objectives.color);
            DrawHints(objectives.points, "Atk_Obj", defSpawns.color);
            DrawSpawns(defSpawns.points, defSpawns.color);
            DrawHints(defSpawns.points, "Atk_D", defSpawns.color);
            DrawSpawns(defFlankSpawns.points, defFlankSpawns.color);
            DrawHints(defFlankSpawns.points, "Atk_Df", defFlankSpawns.color);
            DrawSpawns(atkSpawns.points, atkSpawns.color);
            DrawHints(atkSpawns.points, "Atk_A", atkSpawns.color);
            DrawClosestDistances(atkSpawns.points, objectives.points, atkSpawns.color);

            // Averages the attacker spawn positions to show the point the defence faces.
            Vector3 atkCenter = atkSpawns.points.Select(p => p.worldPos).GetCenterOfMass();

            Visualizer.primitives(eVisType.Gizmo).Point(atkCenter, Color.red, 25);
            GizmoText.DrawText("Def Facing", atkCenter, Color.red);
        }
    }
}
