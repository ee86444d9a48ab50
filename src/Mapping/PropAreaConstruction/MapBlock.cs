/*
 * Edit-mode component for a placed block. It reads the box from the MapBlockBounds on its prefab
 * and returns it in world space, either as bounds or as an XZ outline path.
 */
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
	[ExecuteInEditMode]
	public class MapBlock : MonoBehaviour
	{
		public MapBlockParameters blockParams;
		[SerializeField, HideInInspector] private GameObject visualInstance;
		[SerializeField, HideInInspector] private MapBlockBounds blockBounds;
		private MPath cachedBoundsPath;

		/// <summary>
		/// Dividing Color.white by 1.5 scales all four channels, alpha included, to about 0.67.
		/// </summary>
		public Color shapeColor => area == null ? Color.white/1.5f : area.areaColor;

		public MapBlockArea area => GetComponentInParent<MapBlockArea>();

		public Bounds GetBounds()
		{
			// The bounds component is looked up on the prefab once and then kept in a serialized
			// field.
			if (blockBounds == null)
				blockBounds = blockParams.blockPrefab.GetComponent<MapBlockBounds>();
			return blockBounds.bounds.TransformBounds(transform.localToWorldMatrix);
		}

		public MPath GetPath()
		{
			if (blockBounds == null)
				blockBounds = blockParams.blockPrefab.GetComponent<MapBlockBounds>();
			return blockBounds.bounds.asMPathXZ().GetTransformedPath(transform.localToWorldMatrix);
		}

		void OnEnable()
		{

		}
		void OnDisable()
		{

		}
	}
}
