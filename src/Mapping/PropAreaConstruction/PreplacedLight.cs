/*
 * Marker for a placed light, holding light parameters and a placeOneEach value from 1 to 10. It
 * returns an unscaled matrix from its transform and, when selected, draws a point plus a sphere of
 * the light's radius in the light's color.
 */
using meldefen.Mapping.Markup.MapPaths;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
	[ExecuteInEditMode]
	public class PreplacedLight : MonoBehaviour, IBlockPlaceable
	{
		public PreplacedLightParameters parameters;
		[Range(1, 10)] public int placeOneEach = 1;

		protected bool isValid => parameters != null;

		public Matrix4x4 GetTRS()
		{
			return Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
		}

		#region IBlockPlaceable

		bool IBlockPlaceable.IsSamePayload(IBlockPlaceable other)
		{
			var light = other as PreplacedLight;
			if (light == null)
				return false;
			// Two markers match only when both the parameters and placeOneEach agree.
			return this.parameters == light.parameters && this.placeOneEach == light.placeOneEach;
		}

		#endregion

		#region DEBUG Visualization

		void OnDrawGizmosSelected()
		{
			// Drawing is skipped while parameters are unset, since the color and radius come from
			// them.
			if (!isValid)
				return;
			Visualizer.primitives(eVisType.Gizmo)
				.Point(transform.position, parameters.color, 1f);
			Visualizer.primitives(eVisType.Gizmo)
				.Sphere(transform.position, parameters.color, parameters.radius);
		}

		#endregion
	}
}
