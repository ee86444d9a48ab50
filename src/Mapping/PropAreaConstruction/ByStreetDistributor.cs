/*
 * Lines roadsides with props. For every open road path that crosses the given shapes, it walks
 * each side in rowCount parallel rows, stepping by object width plus a random extra. At each step
 * it places an object facing the road when a chance roll passes and its footprint touches neither
 * a road shape nor an earlier footprint. SetStreetParameters must be called before Distribute,
 * since row count, widths and chances are set only there; with rowCount left at 0 nothing is
 * placed.
 */
using System.Collections.Generic;
using meldefen.Mapping.Markup;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
	using Math3d;

	public class ByStreetDistributor : DistributorBase, IDistributor
	{
		protected List<MShape> shapes;
	
		/// <summary>
		/// Created once in the constructor and never cleared, so footprints from an earlier
		/// Distribute call on the same instance keep blocking later placements.
		/// </summary>
		protected List<MPath> placedPaths;

		protected int rowCount;
		protected float roadExtraWidth;
		protected float baseChance;
		protected FloatRange addStepOffset;

		public bool checkBoundsOverlap = true;
		
		public ByStreetDistributor(List<MShape> shapes, List<IDistributable> distribParameter,IValidator validator = null)
		{
			this.validator = validator;
			this.shapes = shapes;
			distributables = distribParameter;
			placedPaths = new List<MPath>();
		}


		public void SetStreetParameters(int rowCount, float roadExtraWidth, FloatRange addStepOffset, float baseChance)
		{
			this.roadExtraWidth = roadExtraWidth;
			this.rowCount = rowCount;
			this.baseChance = baseChance;
			this.addStepOffset = addStepOffset;
		}

		public List<DistributorResult> Distribute()
		{
			InitResultsList();

			// Road areas and road shapes come from the active aggregator, refreshed once here
			// before any placement test reads them.
			AreaDataAggregator aggr = AreaDataAggregator.active;
			aggr.UpdateData();

			foreach (RoadArea area in aggr.roadAreas)
			{
				// Only the parts of each open road path that lie inside the shapes are walked, as
				// produced by the intersect clip.
				foreach (var road in GetRoadsForShapes(area.GetOpenPaths(), shapes))
				{
					for (int i = 0; i < rowCount; i++)
					{
						// Row i gets chance baseChance divided by max(1, i): with baseChance 0.8,
						// rows 0 and 1 get 0.8, row 2 gets 0.4, and row 3 about 0.27.
						var parameters = new PassParams(road.points, i, area.totalWidth + roadExtraWidth, baseChance/Mathf.Max(1, i));
						DistributionPass(parameters, eSide.left);
						DistributionPass(parameters, eSide.right);
					}
				}
			}

			return distribResults;
		}

		List<MPath> GetRoadsForShapes(List<MPath> roadPaths, List<MShape> shapes)
		{
			ShapeClip clip = new ShapeClip();

			clip.AddPaths(roadPaths, ClipperShapeBase.PathType.Subject);
			clip.AddShapes(shapes, ClipperShapeBase.PathType.Clip);
			
			clip.Execute(ShapeClip.CutType.Intersect);

			return clip.results_OpenPaths;
		}

		void DistributionPass(PassParams passParams, eSide side)
		{
			//max progress
			float roadLength = passParams.road.GetLength();

			//current progress
			float currPos = 0;

			while (currPos < roadLength)
			{
				IDistributable curObj = GetRandomObject();
				Vector3 size = curObj.distribSize;

				// Each slot advances by the object's x size plus a random extra from
				// addStepOffset; the object is placed beside the point one more step ahead,
				// nxtPos.
				float len = size.x + addStepOffset.randomValue;
				
				currPos += len;
				// A slot past the road's end has no road beside it to face.
				if (currPos >= roadLength) break;
				
				// A failed roll still uses up the slot's length, so a low chance leaves gaps
				// rather than packing objects closer.
				if(UnityEngine.Random.value >= passParams.chance) continue;
					
				Vector3 pos = passParams.road.GetPointAlongPath(currPos);
				Vector3 nxtPos = passParams.road.GetPointAlongPath(currPos + len);
				
				Vector3 dir = (nxtPos - pos).normalized;

				Vector3 norm = side == eSide.left ? dir.GetNormOrtoLeft() : dir.GetNormOrtoRight();

				// Distance from the road line is perRowOffset times the row, plus offset (area
				// total width plus roadExtraWidth), plus half the object's largest size: width 10,
				// extra 2, row 1 and size (4,3,6) give 20 + 12 + 3 = 35.
				Vector3 objPos = nxtPos + norm * ((PassParams.perRowOffset*passParams.row + passParams.offset ) + size._Max()/2f);

				MPath placePath = new MPath(Construct.MakeRectangle(objPos, size.x, size.z, 0), false);

				if (!isValidPlacementPoint(placePath)) continue;
					
				Quaternion rot = WPUtils.HorizontalLookAt(nxtPos - objPos);
					
				// Row 0 objects face the road exactly; farther rows get an extra turn of 0, 90 or
				// 180 degrees, since the int Random.Range excludes its upper bound.
				rot *= (passParams.row == 0 ? 
					        Quaternion.identity : 
					        Quaternion.Euler(0, 90*Random.Range(0,3), 0));
					
				AddTRS(curObj, Matrix4x4.TRS(objPos, rot, size));
					
				placedPaths.Add(placePath);
			}
			
		}

		bool isValidPlacementPoint(MPath placePath)
		{
			List<MShape> roadShapes = AreaDataAggregator.active.roadShapes;
			for (int i = 0; i < roadShapes.Count; i++)
			{
				if (Intersections.IsPathShapeIntersection(placePath, roadShapes[i])) return false;
			}

			if (checkBoundsOverlap)
			{
				for (int i = 0; i < placedPaths.Count; i++)
				{
					if (Intersections.IsPathPathIntersection(placePath, placedPaths[i])) return false;
				}
			}
				

			return true;
		}

		protected enum eSide {left, right}

		protected struct PassParams
		{
			public List<Vector3> road {get; private set; }
			public int row { get; private set; }
			public float chance { get; private set; }
			public float offset { get; private set; }
			
			public const float perRowOffset = 20;

			public PassParams(List<Vector3> road, int row, float offset, float chance)
			{
				this.road = road;
				this.row = row;
				this.chance = chance;
				this.offset = offset;
			}
		}
	}
}
