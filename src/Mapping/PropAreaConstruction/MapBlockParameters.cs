/*
 * Describes a map block built from a prefab. Its size comes from the prefab's MapBlockBounds and
 * is copied into _bounds each time the asset is enabled; it stays as serialized when the prefab or
 * that component is missing. MakeBlock creates a new empty GameObject named after the asset at the
 * given pose and attaches a MapBlock pointing back to this asset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
	[CreateAssetMenu(menuName = "Map/Props/Block")]
	public class MapBlockParameters: ScriptableObject, IDistributable
	{
		public GameObject blockPrefab;
		
		[SerializeField] protected Vector3 _bounds;

		[SerializeField] [Layer] protected int _layer = GLOBALS.LAYER_MAPPROPS_BIT_OFFSET;
		public string distribName => name;

		public int layer => _layer; 
		public Vector3 distribSize => _bounds;

		public MPath GetTransformedPath(Matrix4x4 trs)
		{
			// Needs the prefab to carry MapBlockBounds; the footprint is the bounds' XZ outline
			// moved by trs.
			return blockPrefab.GetComponent<MapBlockBounds>().bounds.asMPathXZ().GetTransformedPath(trs);
		}
		
		private void OnEnable()
		{
			UpdateBounds();
		}

		void UpdateBounds()
		{
			if (blockPrefab == null) return;

			var blockBounds = blockPrefab.GetComponent<MapBlockBounds>();

			if (blockBounds == null) return;

			_bounds = blockBounds.bounds.size;
		}
		
		public static List<IDistributable> ToDistributableList(List<MapBlockParameters> parameters)
		{
			List<IDistributable> distr = new List<IDistributable>();
			
			parameters.ForEach((p) => { distr.Add(p); });
			
			return distr;
		}

		public MapBlock MakeBlock(Vector3 pos)
		{
			return MakeBlock(pos, Quaternion.identity);
		}
		
		public MapBlock MakeBlock(Vector3 pos, Quaternion rot)
		{
			GameObject baseObject = new GameObject(distribName);
			
			baseObject.transform.SetPositionAndRotation(pos, rot);
			
			MapBlock newBlock = baseObject.AddComponent<MapBlock>();
			newBlock.blockParams = this;

			return newBlock;
		}
	}
}
