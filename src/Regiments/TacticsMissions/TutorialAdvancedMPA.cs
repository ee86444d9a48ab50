/*
 * Holds editor-placed map points: a player spawn, five waypoints and two flank hints, plus a gizmo
 * color. The component runs in edit mode and requires an MPAUtil. Adding or resetting it recreates
 * every point at a randomized position. When CheckSelection passes, each point is drawn as a
 * labeled cross.
 */
using meldefen.Mapping.GPPoints;
using UnityEngine;

namespace meldefen.Regiments.TacticsMissions
{
    [ExecuteInEditMode, RequireComponent(typeof(MPAUtil))]
    public class TutorialAdvancedMPA : AbstractPointArray<GPMapPoint>
    {
        public GPMapPoint plrSpawnPoint;
        [Space(5)]
        public GPMapPoint waypointArmor;
        [Space(5)]
        public GPMapPoint waypointMech;
        [Space(5)]
        public GPMapPoint waypointRecon;
        [Space(5)]
        public GPMapPoint waypointArty;
        [Space(5)]
        public GPMapPoint waypointCA;

        public GPMapPoint flankHint1;
        public GPMapPoint flankHint2;

        public Color color;

        #region Editing 
        protected virtual void Reset()
        {
            color = Color.white;

            // Each point starts from Vector3.zero passed through Randomize with the same 50, 50
            // arguments. Resetting the component in the Inspector replaces all existing points.
            plrSpawnPoint = MakeGPMapPoint(Vector3.zero.Randomize(50f, 50f));

            waypointArmor = MakeGPMapPoint(Vector3.zero.Randomize(50f, 50f));
            waypointMech = MakeGPMapPoint(Vector3.zero.Randomize(50f, 50f));
            waypointRecon = MakeGPMapPoint(Vector3.zero.Randomize(50f, 50f));
            waypointArty = MakeGPMapPoint(Vector3.zero.Randomize(50f, 50f));
            waypointCA = MakeGPMapPoint(Vector3.zero.Randomize(50f, 50f));


            flankHint1 = MakeGPMapPoint(Vector3.zero.Randomize(50f, 50f));
            flankHint2 = MakeGPMapPoint(Vector3.zero.Randomize(50f, 50f));
        }

        protected virtual void OnDrawGizmos()
        {
            if (!CheckSelection())
                return;

            DrawPoint(plrSpawnPoint, "plrSpawnPoint");

            DrawPoint(waypointArmor, "waypointArmor");
            DrawPoint(waypointMech, "waypointMech");
            DrawPoint(waypointRecon, "waypointRecon");
            DrawPoint(waypointArty, "waypointArty");
            DrawPoint(waypointCA, "waypointCA");

            // The flank hints are labeled waypointFlank1 and waypointFlank2 in the scene view, not
            // by their field names.
            DrawPoint(flankHint1, "waypointFlank1");
            DrawPoint(flankHint2, "waypointFlank2");

        }

        void DrawPoint(GPMapPoint point, string pointName)
        {
            // The cross and the label both use the shared color field and the point's worldPos.
            VisualizeAsCross(point, color);
            GizmoText.DrawText(pointName, point.worldPos, color);
        }

        #endregion
    }
}
