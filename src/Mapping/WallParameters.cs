/*
 * Asset holding the meshes, materials, pole spacing, height offset, enable flags and render
 * distances that WallGenerator reads.
 */
using UnityEngine;
using System.Collections.Generic;
using meldefen.Mapping.PropAreaConstruction;

namespace meldefen.Mapping
{
	[CreateAssetMenu(menuName = "Map/Props/Wall")]
	public class WallParameters : ScriptableObject
	{
		public List<Material> poleMaterials;
		public List<Material> wallMaterials;
		public Mesh poleMesh;
		public Mesh wallMesh;
		[Space(3)]
		public bool placePoles = true;
		public bool placeWalls = true;
		public float poleDist = 4f;
		public float yOffset;
		[Space(3)]
		public float wallRenderDist = 2000f;
		public float poleRenderDist = 2000f;

		/// <summary>
		/// Returns a label with the wall mesh's submesh count, or "--" when no wall mesh is
		/// assigned.
		/// </summary>
		string SubmeshCount()
		{
			if (wallMesh == null)
				return "--";

			return "Submesh Count: " + wallMesh.subMeshCount;
		}
	}
}
