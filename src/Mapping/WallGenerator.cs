/*
 * Places fence-like props along a path: poles at spaced points and a wall piece centred between
 * neighbouring poles. All of them are stored as matrices in MapPropArray components on a new
 * object. UpdateTRSes computes the matrices per path segment. GenerateTRSes then removes one wall
 * piece per requested opening. Generate adds a pole array and a wall array only when the
 * parameters enable them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using meldefen.Mapping.PropAreaConstruction;
using System;
using meldefen.Math3d;
using MoreLinq;
using meldefen.Mapping;

namespace meldefen.Mapping
{
	public class WallGenerator
	{
		protected WallParameters parameters;

		/// <summary>
		/// Optional transform applied to every pole and wall matrix after the y offset is added.
		/// </summary>
		public Func<Matrix4x4, Matrix4x4> TRSPostProc;

		public WallGenerator(WallParameters parameters)
		{
			this.parameters = parameters;
		}

		public GameObject Generate(MPath path, List<Vector3> openings = null)
		{
			var wall = new GameObject(parameters.name);
			wall.layer = GLOBALS.LAYER_MAPPROPS_BIT_OFFSET;

			List<Matrix4x4> poleTRSes, wallTRSes;
			GenerateTRSes(path, openings, out poleTRSes, out wallTRSes);

			if (parameters.placePoles)
			{
				var poleArray = wall.AddComponent<MapPropArray>();
				poleArray.SetAssets(new RenderData(parameters.poleMesh, parameters.poleMaterials), true, 
					GLOBALS.LAYER_MAPPROPS_BIT_OFFSET, poleTRSes,
					parameters.poleRenderDist, true, eCameraMarkers.Main);
			}

			if (parameters.placeWalls)
			{
				var wallArray = wall.AddComponent<MapPropArray>();
				wallArray.SetAssets(new RenderData(parameters.wallMesh, parameters.wallMaterials), true, 
					GLOBALS.LAYER_MAPPROPS_BIT_OFFSET, wallTRSes, 
					parameters.wallRenderDist, true, eCameraMarkers.Main);
			}

			return wall;
		}

		/// <summary>
		/// Each opening removes the one wall matrix whose translation is nearest to it; poles are
		/// kept. Two openings near the same gap therefore remove two different wall pieces.
		/// </summary>
		public void GenerateTRSes(MPath path, List<Vector3> openings, out List<Matrix4x4> poleTRSes, out List<Matrix4x4> wallTRSes)
		{
			poleTRSes = new List<Matrix4x4>();
			wallTRSes = new List<Matrix4x4>();
			UpdateTRSes(path, parameters, ref poleTRSes, ref wallTRSes);

			if (openings.IsNullOrEmpty())
				return;

			foreach (var opening in openings)
			{
				var targetWall = wallTRSes.MinBy(w => opening.DistTo(w._T()));
				wallTRSes.Remove(targetWall);
			}
		}
		/// <summary>
		/// Within a segment, a pole goes at every point but the last. A wall piece goes only across
		/// gaps at least 0.9 × poleDist long. With poleDist 4, a 3.6 gap gets a wall, while a 3.0
		/// remainder gets only its pole.
		/// </summary>
		protected void UpdateTRSes(MPath path, WallParameters parameters, ref List<Matrix4x4> poleTRSes, ref List<Matrix4x4> wallTRSes)
		{
			poleTRSes.Clear();
			wallTRSes.Clear();

			for (int i = 0; i < path.IterCount; i++)
			{
				var p0 = path.points[i];
				// The modulo wraps the segment end back to the first point when the index reaches
				// the last one.
				var p1 = path.points[(i+1)%path.Count];

				// One rotation from the segment direction is shared by every pole and wall piece
				// on that segment.
				var rot = WPUtils.LookRotation(p0 - p1);
				var points = PathUtils.GetPointsAlongPath(p0, p1, parameters.poleDist);

				for (int j = 0; j < points.Count - 1; j++)
				{
					var trs = Matrix4x4.TRS(points[j] + Vector3.up * parameters.yOffset, rot, Vector3.one);
					if (TRSPostProc != null)
						trs = TRSPostProc(trs);

					poleTRSes.Add(trs);

					var dist = points[j].DistTo(points[j + 1]);
					if (dist >= parameters.poleDist*0.9f)
					{
						var trsAtCenter = Matrix4x4.TRS(Vector3.MoveTowards(points[j], points[j+1], dist/2f) + Vector3.up * parameters.yOffset, rot, Vector3.one);
						if (TRSPostProc != null)
							trsAtCenter = TRSPostProc(trsAtCenter);

						wallTRSes.Add(trsAtCenter);
					}
				}

				// Add last point
				if (!path.isClosed && (i == path.IterCount - 1))
				{
					var lastTrs = Matrix4x4.TRS(p1 + Vector3.up * parameters.yOffset, rot, Vector3.one);
					if (TRSPostProc != null)
						lastTrs = TRSPostProc(lastTrs);
					poleTRSes.Add(lastTrs);
				}
			}
		}
	}
}
