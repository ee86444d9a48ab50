/*
 * Fills the area inside a closed map path with block prefabs laid along its streets.
 * DistributeAlongRoads wraps the path in a shape and gets placement points from a
 * ByStreetDistributor, using the row count and extra road width. It makes one block per point and
 * parents every block under a new folder, which becomes the first child of the scene's
 * MapBlockArea.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using meldefen.Mapping.Markup.MapPaths;

namespace meldefen.Mapping.PropAreaConstruction
{
	public class MapBlockDistributor : MonoBehaviour
	{
		public List<MapBlockParameters> blockParams;
		public MapClosedPath path;

		[Range(1, 4)] public int rows = 1;
		[Range(0f, 15f)] public float roadExtraWidth = 5f;
		public MapBlockDistributor(List<MapBlockParameters> blockParams)
		{
			this.blockParams = blockParams;
		}

		public void DistributeAlongRoads()
		{
			var mapArea = FindObjectOfType<MapBlockArea>();
			// Throws before anything is created when the scene has no MapBlockArea.
			if (mapArea == null)
				throw new UnityException("No MapBlockArea present");
			
			// A random ID in the folder name tells repeated runs apart.
			var folderGO = new GameObject("BlockSet_" + WPUtils.GetRandomID());
			folderGO.transform.SetParent(mapArea.transform);
			folderGO.transform.SetAsFirstSibling();
			DistributeAlongRoads(ListExtensions.AsList(new MShape(path.GetActualPath())), rows)
				.ForEach(r => { r.transform.SetParent(folderGO.transform); } );
		}

		protected List<GameObject> DistributeAlongRoads(List<MShape> urbanShapes, int rowCount)
		{
			var blockSetParents = new List<GameObject>();
			var distribution = GenerateDistributionByRoads(urbanShapes, rowCount);
			foreach (var dp in distribution)
			{
				var distributable = dp.distributable as MapBlockParameters;
				foreach (var dpt in dp.DPts)
				{
					// Each block takes the translation and rotation from the point's matrix; the
					// matrix's scale is not passed on.
					var block = distributable.MakeBlock(dpt.trs._T(), dpt.trs._R());
					blockSetParents.Add(block.gameObject);
				}
			}
			return blockSetParents;
		}

		protected List<DistributorResult> GenerateDistributionByRoads(List<MShape> urbanShapes, int rowCount)
		{
			IValidator validator = null;
			var list = blockParams.Cast<IDistributable>().ToList();
			var streetOrder = new ByStreetDistributor(urbanShapes, list, validator)
			{
				checkBoundsOverlap = true,
				alignToMap = false
			};
			// Rows and extra road width come from the inspector fields; bounds overlap checking is
			// on and map alignment is off.
			streetOrder.SetStreetParameters(rowCount, roadExtraWidth, new FloatRange(0, 2), 1f);
			return streetOrder.Distribute();
		}
	}
}
