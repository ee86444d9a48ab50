/*
 * Light marker that picks among the variants in a PreplacedLightList. GetRandomLight returns a
 * random entry, the matrix is unscaled from the transform, and payload equality needs the same
 * list and the same placeOneEach.
 */
using meldefen.Mapping.Markup.MapPaths;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
	[ExecuteInEditMode]
	public class PreplacedVariableLight : MonoBehaviour, IBlockPlaceable
	{
		public PreplacedLightList parameters;
		[Range(1, 10)] public int placeOneEach = 1;

		bool IBlockPlaceable.IsSamePayload(IBlockPlaceable other)
		{
			var light = other as PreplacedVariableLight;
			if (light == null)
				return false;
			return this.parameters == light.parameters && this.placeOneEach == light.placeOneEach;
		}

		public PreplacedLightParameters GetRandomLight()
		{
			// Each call draws again, so repeated calls can return different variants.
			return parameters.lightVariants.GetRandom();
		}

		protected bool isValid => parameters != null;
		public Matrix4x4 GetTRS()
		{
			return Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
		}

		#region DEBUG Visualization

		void OnDrawGizmosSelected()
		{
			if (!isValid)
				return;
			// The gizmos use the first variant's color and radius, so the list must not be empty
			// while the object is selected.
			Visualizer.primitives(eVisType.Gizmo)
				.Point(transform.position, parameters.lightVariants[0].color, 1f);
			Visualizer.primitives( eVisType.Gizmo)
				.Sphere(transform.position, parameters.lightVariants[0].color, parameters.lightVariants[0].radius);
		}

		#endregion
	}
}
