/*
 * Builds a flat mesh of small square cells filling the ring between two radii, then colours it on
 * the GPU from line-of-sight casts. Setup creates the mesh, a multi caster over its vertices, and
 * one int per vertex in both a persistent native array and a compute buffer. It also creates a
 * copy job that moves caster results into the array. UpdateMesh casts from a centre, runs the job,
 * uploads the array and sets shader properties. Setup must come before UpdateMesh, and Dispose,
 * also run on destroy, frees the caster, array and buffer.
 */
using System.Collections.Generic;
using meldefen.Math3d;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.Rendering;

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class LOSToolRadialMesh : MonoBehaviour
	{
		public MeshRenderer mr;
		public MeshFilter mf;

		float step;
		int count;

		MaterialPropertyBlock mpb;
		readonly int bufferID = Shader.PropertyToID("_LOSData");
		readonly int centerID = Shader.PropertyToID("_LOSCastCenter");
		readonly int visRangeID = Shader.PropertyToID("_VisionRange");
		ComputeBuffer buffer;

		Vector3[] verts;

		Regiments.Vision.LOSMapMultiCaster losCaster;
		NativeArray<int> meshData;
		Regiments.Vision.LOSMapCasterJobs.LOSMultiCastDataCopy copyJob;

		public void Setup(float from, float to, float step)
		{
			this.step = step;
			mf.sharedMesh = MakeRadialMesh(from, to, step, out verts);
			count = verts.Length;

			losCaster = new Vision.LOSMapMultiCaster(verts);
			meshData = new NativeArray<int>(count, Allocator.Persistent, NativeArrayOptions.ClearMemory);
			// Stride 4 bytes, one int per vertex.
			buffer = new ComputeBuffer(count, 4);
			buffer.SetData(meshData);
			mpb = new MaterialPropertyBlock();
			mpb.SetBuffer(bufferID, buffer);
			mr.SetPropertyBlock(mpb);

			copyJob = new Regiments.Vision.LOSMapCasterJobs.LOSMultiCastDataCopy(losCaster.castDatas, meshData);
		}

		private void OnDestroy()
		{
			Dispose();
		}

		public void Dispose()
		{
			if (losCaster != null)
			{
				losCaster.Dispose();
				losCaster = null;
			}

			// Dispose on the field clears IsCreated, so a second call skips it.
			if (meshData.IsCreated)
			{
				meshData.Dispose();
			}

			if (buffer != null)
			{
				buffer.Dispose();
				buffer = null;
			}
		}

		public void UpdatePos(Vector3 center)
		{
			mr.transform.position = center;
		}

		public void UpdateMesh(Vector3 center, float visRange)
		{
			//mass copy (jobified)
			losCaster.Cast(center, visRange);

			//mass copy (gpu)
			copyJob.visionRange = visRange;
			// Runs over count vertices in batches of 4; Complete blocks so meshData is filled
			// before it is uploaded.
			var handle = copyJob.ScheduleParallel(count, 4, new Unity.Jobs.JobHandle());
			handle.Complete();

			buffer.SetData(meshData);
			mpb.SetBuffer(bufferID, buffer);
			mpb.SetVector(centerID, center);
			mpb.SetFloat(visRangeID, visRange);
			mr.SetPropertyBlock(mpb);
		}

		public void Show()
		{
			mr.enabled = true;
		}

		public void Hide()
		{
			mr.enabled = false;
		}

		public static Mesh MakeRadialMesh(float from, float to, float step, out Vector3[] verts)
		{
			Vector3[] basePos = GenerateBasePositions(from, to, step);

			Mesh lodMesh = new Mesh();
			lodMesh.name = "LOSToolMesh_Radial";
			// 32-bit indices let the combined mesh exceed 65535 vertices.
			lodMesh.indexFormat = IndexFormat.UInt32;
			lodMesh.MarkDynamic();

			Vector3 center = Vector3.zero;
			// Shifts each cell by half a step so its grid node sits at the cell's centre.
			Vector3 offset = new Vector3(-step / 2, 0, -step / 2);
			Mesh element = MakeElementMesh(step);
			CombineInstance c;

			List<CombineInstance> cs = new List<CombineInstance>();
			for (int i = 0; i < basePos.GetLength(0); ++i)
			{
				c = new CombineInstance();
				Vector3 a = basePos[i] + offset;
				c.mesh = element;
				c.transform = Matrix4x4.TRS(a, Quaternion.identity, Vector3.one);
				cs.Add(c);
			}
			// Merges into one submesh and applies each instance transform.
			lodMesh.CombineMeshes(cs.ToArray(), true, true, false);

			// UVs map positions into a box of side MaxVisionLimit centred on the origin.
			Bounds mB = new Bounds(center, Vector3.one * VisionConsts.MaxVisionLimit);
			var uvs = Meshing.MeshUtilities.UVCoordinatesByBounds(lodMesh.vertices, mB);
			lodMesh.uv = uvs;

			lodMesh.RecalculateTangents();
			lodMesh.RecalculateBounds();
			lodMesh.UploadMeshData(false);
			lodMesh.Optimize();

			// Read after Optimize so the order matches the mesh that the caster and buffer index.
			verts = lodMesh.vertices;

			return lodMesh;
		}

		static Vector3[] GenerateBasePositions(float from, float to, float step)
		{
			// Square grid of side 2 × to and spacing step around the origin; e.g. from 10, to 100
			// keeps only nodes with XZ distance between 10 and 100.
			var grid = new RegularGrid(Vector3.zero, to * 2, step, step);

			var flat = grid.GetNodesFlat();

			flat.RemoveAll(v => v.XZDistTo(Vector3.zero) > to || v.XZDistTo(Vector3.zero) < from);
			return flat.ToArray();
		}

		static Mesh MakeElementMesh(float step)
		{
			Mesh element = new Mesh();

			// Each cell is four corners plus a centre vertex, fanned into four triangles with
			// upward normals.
			const int vertexCount = 5;
			const int triCount = 12;

			Vector3[] vertices = new Vector3[vertexCount];
			Vector3[] normals = new Vector3[vertexCount];
			int[] triangles = new int[triCount];

			vertices[0] = new Vector3(0, 0, 0);
			vertices[1] = new Vector3(step, 0, 0);
			vertices[2] = new Vector3(step / 2, 0, step / 2);
			vertices[3] = new Vector3(0, 0, step);
			vertices[4] = new Vector3(step, 0, step);

			triangles[0] = 2;
			triangles[1] = 1;
			triangles[2] = 0;
			triangles[3] = 3;
			triangles[4] = 2;
			triangles[5] = 0;
			triangles[6] = 3;
			triangles[7] = 4;
			triangles[8] = 2;
			triangles[9] = 2;
			triangles[10] = 4;
			triangles[11] = 1;

			normals[0] = Vector3.up;
			normals[1] = Vector3.up;
			normals[2] = Vector3.up;
			normals[3] = Vector3.up;
			normals[4] = Vector3.up;

			element.SetVertices(vertices);
			element.SetTriangles(triangles, 0);

			element.normals = normals;

			element.RecalculateBounds();
			element.RecalculateTangents();

			return element;
		}
	}
}
