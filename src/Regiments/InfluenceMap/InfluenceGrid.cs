/*
 * Scene singleton that, in play mode, lays influence nodes 100 units apart over the map bounds.
 * Each frame it ages every node's records. It answers queries with the summed influence of one
 * side at the node nearest a position, and draws each node as a coloured gizmo for the chosen
 * side.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.AI;

namespace meldefen.Regiments.InfluenceMap {
	public class InfluenceGrid : SerializedMonoBehaviour {
		private InfluenceNode[, ] nodes;
		private static SceneSingletonAccessor<InfluenceGrid> _instance = new SceneSingletonAccessor<InfluenceGrid>(false);
		public static InfluenceGrid active => _instance.instance;
		
		public eSides sideForGizmos = eSides.Blue;
		
		void Awake() {
			if (!Application.isPlaying) return;

			var bounds = MapInfo.GetBounds();
			// With x and z step both 100, nodes are spaced 100 units apart across the map
			// bounds.
			var rGrid = new RegularGrid(bounds, 
				xStep: 100f,
				zStep: 100f);
			var gridNodePositions = rGrid.GetNodes();
			
			nodes = new InfluenceNode[
				gridNodePositions.GetLength(0), 
				gridNodePositions.GetLength(1)
			];
			
			for (int i = 0; i < gridNodePositions.GetLength(0); i++) {
				for (int j = 0; j < gridNodePositions.GetLength(1); j++) {
					nodes[i, j] = new InfluenceNode(gridNodePositions[i, j]);
				}				
			}
		}
			
		/// <summary>
		/// The side's total influence at the grid node nearest to the position on the XZ plane.
		/// </summary>
		public InfluenceData GetDataForPosition(Vector3 position, eSides side) {
			// Scans every node linearly and compares squared distance on the XZ plane only, so
			// height is ignored. For example, a node at (100, 50, 0) and a query at (90, 0, 0) are
			// 100 apart in squared distance.
			InfluenceNode nearest = null;
			float bestSqrDist = float.MaxValue;
			for (int i = 0; i < nodes.GetLength(0); i++) {
				for (int j = 0; j < nodes.GetLength(1); j++) {
					Vector3 offset = nodes[i, j].position - position;
					float sqrDist = offset.x * offset.x + offset.z * offset.z;
					if (sqrDist < bestSqrDist) {
						bestSqrDist = sqrDist;
						nearest = nodes[i, j];
					}
				}
			}
			// At least one node is required; with an empty grid, nearest stays null.
			return nearest.GetTotalData(side);
		}

		/// <summary>
		/// Aging every node each frame is what expires old records.
		/// </summary>
		void Update() {
			for (int i = 0; i < nodes.GetLength(0); i++) {
				for (int j = 0; j < nodes.GetLength(1); j++) {
					nodes[i, j].UpdateTime(Time.deltaTime);
				}				
			}			
		}

		private void OnDrawGizmos() {
			if (nodes == null) return;
			
			for (int i = 0; i < nodes.GetLength(0); i++) {
				for (int j = 0; j < nodes.GetLength(1); j++) {
					InfluenceData data = nodes[i, j].GetTotalData(sideForGizmos);
					// Each channel is divided by 10, so a value of 5 gives half intensity and 10
					// gives full intensity. Presence is not shown.
					var col = new Color(
						r: data.controlDirect / 10f,
						g: data.controlIndirect / 10f,
						b: data.controlAA / 10f
					);
					Visualizer.primitives(eVisType.Gizmo).Point(
						position: nodes[i, j].position, 
						color: col,
						length: 100f				
					);
				}				
			}			
		}
	}
}
