/*
 * A prop asset described by an ordered list of LOD levels, serialized by Odin rather than Unity.
 * Layer, sizes and culling are all read from the first level's chunkable, so an empty list makes
 * them throw. Two such assets count as the same payload when their level counts match and their
 * chunkables match pair by pair.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using Sirenix.Serialization;

namespace meldefen.Mapping.PropAreaConstruction
{
	[CreateAssetMenu(menuName = "Map/Props/LODProp")]
	public class LODPropParameters: SerializedScriptableObject, IDistributable, IBlockPlaceable
	{
		[System.NonSerialized]
		[OdinSerialize]
		public List<MapPropLODLevel> lodLevels;
		
		public int layer => lodLevels[0].chunkable.layer;

		public Vector3 distribSize => ((IDistributable)lodLevels[0].chunkable).distribSize;
		public Vector3 visualSize =>  lodLevels[0].chunkable.visualSize;
		public bool doFrustumCull => lodLevels[0].chunkable.doFrustrumCulling;

		bool IBlockPlaceable.IsSamePayload(IBlockPlaceable other)
		{
			LODPropParameters otherLod = other as LODPropParameters;
			if (otherLod == null) return false;

			if (lodLevels.Count != otherLod.lodLevels.Count) return false;

			for (int i = 0; i < lodLevels.Count; i++)
			{
				if(lodLevels[i].chunkable != otherLod.lodLevels[i].chunkable) return false;
			}
			
			return true;
		}
	}
}
