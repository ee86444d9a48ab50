/*
 * Editor-side set of map points for the basic tutorial: one spawn point and four waypoints.
 * TutorialBasicScriptChain reads them to place platoons, zones and camera focus. Reset gives each
 * point a position from Vector3.zero.Randomize (50, 50) and sets the color to white. OnDrawGizmos
 * returns early unless CheckSelection passes. Otherwise it draws each point as a cross with its
 * name in the chosen color.
 */
using meldefen.Mapping.GPPoints;
using UnityEngine;

namespace meldefen.Regiments.MissionScript {
	[RequireComponent (typeof (MPAUtil))]
	[ExecuteInEditMode]
	public class TutorialBasicMPA : AbstractPointArray <GPMapPoint> {
		public GPMapPoint plrSpawnPoint;
	
		[Space (5)]
		public GPMapPoint waypoint1;
	
		[Space (5)]
		public GPMapPoint waypoint2;
	
		[Space (5)]
		public GPMapPoint waypoint3;
	
		[Space (5)]
		public GPMapPoint waypoint4;
		
		public Color color;
	
		protected virtual void Reset() {
			color = Color.white;
			plrSpawnPoint = MakeGPMapPoint (Vector3.zero.Randomize (50, 50));
			waypoint1 = MakeGPMapPoint (Vector3.zero.Randomize (50, 50));
			waypoint2 = MakeGPMapPoint (Vector3.zero.Randomize (50, 50));
			waypoint3 = MakeGPMapPoint (Vector3.zero.Randomize (50, 50));
			waypoint4 = MakeGPMapPoint (Vector3.zero.Randomize (50, 50));
		}
	
		protected virtual void OnDrawGizmos() {
			if (!CheckSelection()) {
				return;
			}
		
			DrawPoint (plrSpawnPoint, "plrSpawnPoint");
			DrawPoint (waypoint1, "waypoint1");
			DrawPoint (waypoint2, "waypoint2");
			DrawPoint (waypoint3, "waypoint3");
			DrawPoint (waypoint4, "waypoint4");
		}
	
		private void DrawPoint(GPMapPoint point, string pointName) {
			VisualizeAsCross (point, color);
			// Label size arguments are fixed, so every point is labelled alike in the color set by
			// Reset or in the inspector.
			GizmoText.DrawText (pointName, point.worldPos, color, 12, 12f);
		}
	}
}
