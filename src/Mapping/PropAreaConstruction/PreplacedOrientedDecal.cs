/*
 * Decal marker placed by its own transform instead of a path. GetPathMesh turns a rectangle into a
 * mesh after transforming it by the object's local-to-world matrix, blended by the parameters'
 * blendOffset.
 */
using meldefen.Mapping.Markup.MapPaths;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
	[ExecuteInEditMode]
	public class PreplacedOrientedDecal : MonoBehaviour, IBlockPlaceable
	{
		public PreplacedDecalParameters parameters;
		public bool debugDraw = false;

		protected Mesh pathMesh;

		#region IBlockPlaceable

		bool IBlockPlaceable.IsSamePayload(IBlockPlaceable other)
		{
			var castOther = other as PreplacedOrientedDecal;
			if (castOther == null)
				return false;
			return this.parameters == castOther.parameters;
		}

		#endregion

		#region Mesh Surroagte Stuff

		public Mesh GetPathMesh()
		{
			// The rectangle is built at the local origin, and only the object's matrix positions,
			// rotates and sizes it.
			var shape = new MPath(Construct.MakeRectangle(Vector3.zero, 1f, 1f, 0), true);

			var fTRS = transform.localToWorldMatrix;
			shape = shape.GetTransformedPath(fTRS);

			var meshAreaConstructor = new MeshAreaConstructor()
			{
				alignVerticesToHeightmap = eAlignMode.None
			};
			meshAreaConstructor.AddPath(shape);
			meshAreaConstructor.SetBlendIterations(parameters.blendOffset, 1);

			var meshes = meshAreaConstructor.Generate();
			// Only the first generated mesh is returned.
			return meshes[0];
		}

		#endregion
	}
}
