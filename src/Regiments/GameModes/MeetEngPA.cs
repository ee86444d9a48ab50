/*
 * Holds the three point sets a meeting-engagement map needs: objective candidates, blue spawns and
 * red spawns. In the editor it draws each set as gizmos with hint labels. For each spawn set it
 * also draws closest distances to the objectives. Nothing is drawn until all three sets are
 * assigned.
 */
using meldefen.Mapping.GPPoints;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class MeetEngPA : PABase<GPMapPoint>
    {
        public MultiplePointArray objectives;
        public MultiplePointArray blueSpawns;
        public MultiplePointArray redSpawns;

        protected virtual void OnDrawGizmos()
        {
            if (objectives == null || blueSpawns == null || redSpawns == null)
                return;

            DrawObjectives(objectives.points, objectives.color);
            DrawHints(objectives.points, "ME_Obj", objectives.color);

            DrawSpawns(blueSpawns.points, blueSpawns.color);
            DrawHints(blueSpawns.points, "ME_Blue", blueSpawns.color);
            DrawClosestDistances(blueSpawns.points, objectives.points, blueSpawns.color);

            DrawSpawns(redSpawns.points, redSpawns.color);
            DrawHints(redSpawns.points, "ME_Red", redSpawns.color);
            DrawClosestDistances(redSpawns.points, objectives.points, redSpawns.color);
        }
    }
}
