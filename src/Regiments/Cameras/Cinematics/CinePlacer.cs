using UnityEngine;

namespace meldefen.Regiments.Cameras.Cinematics
{
	/// <summary>
	/// Transforms the object position adding the offset.
	/// </summary>
	public class CinePlacer : SceneBehaviour
	{
		/// <summary>
		/// An offset added when placing a cinematic prefab.
		/// </summary>
		public Vector3 offset = new Vector3(0, 10, 0);

		/// <summary>
		/// This flag is not read here. The position is always aligned to the map height.
		/// </summary>
		public bool alignToTerrain = true;

		protected override void OnSceneSetUp()
		{
			base.OnSceneSetUp();
			// Runs once at scene setup. The offset is added on top of the aligned height, for
			// example 10 units up.
			transform.position = MapHeightQueries.GetAlignedPosition(transform.position, false) + offset;
		}

		/// <summary>
		/// Draws the line between the cine pivot and the predicted cinematic position
		/// </summary>
		void OnDrawGizmosSelected()
		{
			// Shows the same placement that OnSceneSetUp will apply.
			var center = MapHeightQueries.GetAlignedPosition(transform.position, false);
			var p1 = center + offset;

			Visualizer.primitives(eVisType.Gizmo).Point(p1, Color.magenta, 10f);
			Visualizer.primitives(eVisType.Gizmo).Line(center, p1, Color.magenta);
			Visualizer.primitives(eVisType.Gizmo).Circle(center, Color.magenta, 10f);

		}
	}
}
