/*
 * Holds the eleven named map points of a tutorial mission layout as a point array and shows them
 * in the Scene view. Reset places every point near the origin when the component is added or reset
 * in the editor. OnDrawGizmos then draws each point as a labelled cross in the shared color.
 */
using UnityEngine;

using meldefen.Mapping.GPPoints;

namespace meldefen.Regiments.MissionScript {
	/// <summary>
	/// Unity adds an MPAUtil to the same GameObject automatically when this component is added.
	/// </summary>
	[RequireComponent(typeof(MPAUtil))]
	[ExecuteInEditMode]
	public class TutorialSessionMPA : AbstractPointArray<GPMapPoint> {
		public GPMapPoint deployPoint1;
		public GPMapPoint deployPoint2;
		public GPMapPoint deployPoint3;
		public GPMapPoint deployFace;

		[Space(5)]
		public GPMapPoint plrSpawnPoint;

		[Space(5)]
		public GPMapPoint enySpawnPoint1;
		[Space(5)]
		public GPMapPoint enySpawnPoint2;
		[Space(5)]
		public GPMapPoint enySpawnPoint3;

		[Space(5)]
		public GPMapPoint waypoint1;
		[Space(5)]
		public GPMapPoint waypointTA;
		[Space(5)]
		public GPMapPoint waypointDefend;

		/// <summary>
		/// Tint for every cross and label. Reset sets it to white because a default Color has zero
		/// alpha.
		/// </summary>
		public Color color;

		/// <summary>
		/// Any new point field needs a line here and in OnDrawGizmos, or it stays unset and
		/// undrawn.
		/// </summary>
		protected virtual void Reset() {
			color = Color.white;
			plrSpawnPoint = MakeGPMapPoint(Vector3.zero.Randomize(50, 50));
			deployPoint1 = MakeGPMapPoint(Vector3.zero.Randomize(50, 50));
			deployPoint2 = MakeGPMapPoint(Vector3.zero.Randomize(50, 50));
			deployPoint3 = MakeGPMapPoint(Vector3.zero.Randomize(50, 50));
			deployFace = MakeGPMapPoint(Vector3.zero.Randomize(50, 50));
			waypoint1 = MakeGPMapPoint(Vector3.zero.Randomize(50, 50));
			waypointTA = MakeGPMapPoint(Vector3.zero.Randomize(50, 50));
			waypointDefend = MakeGPMapPoint(Vector3.zero.Randomize(50, 50));
			enySpawnPoint1 = MakeGPMapPoint(Vector3.zero.Randomize(50, 50));
			enySpawnPoint2 = MakeGPMapPoint(Vector3.zero.Randomize(50, 50));
			enySpawnPoint3 = MakeGPMapPoint(Vector3.zero.Randomize(50, 50));
		}

		protected virtual void OnDrawGizmos() {
			// Skips all drawing when the base class's selection check fails.
			if (!CheckSelection()) {
				return;
			}

			DrawPoint(plrSpawnPoint, "plrSpawnPoint");
			DrawPoint(deployPoint1, "deployPoint1");
			DrawPoint(deployPoint2, "deployPoint2");
			DrawPoint(deployPoint3, "deployPoint3");
			DrawPoint(deployFace, "deployFace");
			DrawPoint(waypoint1, "waypoint1");
			DrawPoint(waypointTA, "waypointTA");
			DrawPoint(waypointDefend, "waypointDefend");
			DrawPoint(enySpawnPoint1, "enySpawnPoint1");
			DrawPoint(enySpawnPoint2, "enySpawnPoint2");
			DrawPoint(enySpawnPoint3, "enySpawnPoint3");
		}

		private void DrawPoint(GPMapPoint point, string pointName) {
			VisualizeAsCross(point, color);
			GizmoText.DrawText(pointName, point.worldPos, color, 12, 12f);
		}
	}
}
