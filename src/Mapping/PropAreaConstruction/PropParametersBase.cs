/*
 * Common settings for chunked prop assets (layer, camera marker, shadow, culling, render distance,
 * custom scale) and the mesh preparation they share. Subclasses build their render data in
 * Prepare, which runs on every OnEnable. PrepareMesh copies a mesh through a transform, stores
 * each vertex's normalized height in uv4, optionally normalizes the vertices, and recalculates
 * bounds.
 */
using UnityEngine;
using meldefen.Meshing;

namespace meldefen.Mapping.PropAreaConstruction
{
	public abstract class PropParametersBase: ScriptableObject
	{
		[SerializeField] [Layer] protected int _layer = GLOBALS.LAYER_MAPPROPS_BIT_OFFSET;
		
		[SerializeField] protected eCameraMarkers _camMarker;

		[SerializeField] protected bool _castShadow = true;
		[SerializeField] protected bool _doFrustrumCulling = true;

		[SerializeField] protected bool useCustomScale = false;
		[SerializeField] protected Vector3 customScale = Vector3.one;
		
		[Space(3)] public float maxRenderDist = 500f;

		[Space(3)] [SerializeField] protected PropReactionParameters _propReactionParams;
		
		public string distribName => name;

		[SerializeField] protected bool normalizeMesh = false;
		
		public int layer => _layer;
		public eCameraMarkers camMarker => _camMarker;
		
		public bool castShadow => _castShadow;
		public bool doFrustrumCulling => _doFrustrumCulling;
		
		public PropReactionParameters propReactionParams => _propReactionParams;
		
		public float maxRenderDistance => maxRenderDist;
		
		protected virtual void OnEnable()
		{
			//May be unnecessary, but better allways be up to date
			Prepare(); 
		}
		protected abstract void Prepare();
		
		protected virtual Mesh PrepareMesh(Mesh mesh)
		{
			return PrepareMesh(mesh, Matrix4x4.identity);
		}

		protected virtual Mesh PrepareMesh(Mesh mesh, Matrix4x4 trs)
		{
			if (mesh == null) return null;
			
			//New normalized mesh (normalization is based on meshes bounds, not TRS)
			Mesh normMesh = mesh.MakeTransformedMesh(trs);
			normMesh.name = mesh.name + "_norm";

			int vertexCount = normMesh.vertexCount;
			Vector3[] verts = normMesh.vertices;

			Vector2[] uvNorm = new Vector2[vertexCount];

			for (int j = 0; j < vertexCount; j++)
			{
				// Height is measured against the transformed bounds before any normalization:
				// bounds y from -1 to 3 put a vertex at y 1 at 0.5, and a flat mesh gives 0
				// everywhere because InverseLerp returns 0 when both ends match.
				float yPosNorm = Mathf.InverseLerp(normMesh.bounds.min.y, normMesh.bounds.max.y, verts[j].y);

				uvNorm[j] = new Vector2(yPosNorm, 0);
			}

			//Shader needs the 4th UV

			if (normalizeMesh)
			{
				verts.NormalizeVertices(normMesh.bounds, MeshUtilities.eAxisSizeMethod.ByMax);
			}

			normMesh.vertices = verts;
			normMesh.uv4 = uvNorm;

			// Bounds are recalculated because the vertices may have been normalized in place.
			normMesh.RecalculateBounds();
			
			return normMesh;
		}

	}
}
