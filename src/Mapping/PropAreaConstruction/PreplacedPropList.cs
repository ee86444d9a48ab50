/*
 * Asset that groups multi-prop and LOD prop variants. Its properties report which lists are filled
 * and take size, render data and the representative prop from the first entry, with multi-props
 * taking precedence over LOD props.
 */
using UnityEngine;
using System.Collections.Generic;
using meldefen.Mapping.PropAreaConstruction;

namespace meldefen.Mapping.PropAreaConstruction
{
	[CreateAssetMenu(menuName = "Map/Props/PropList")]
	public class PreplacedPropList : ScriptableObject
	{
		public List<MultiPropParameters> propVariants;
		public List<LODPropParameters> lodPropVariants;

		public bool hasProps => !propVariants.IsNullOrEmpty();
		public bool hasLODProps => !lodPropVariants.IsNullOrEmpty();
		
		public Vector3 visualSize
		{
			get
			{
				if (!propVariants.IsNullOrEmpty())
					return propVariants[0].visualSize;
				if (!lodPropVariants.IsNullOrEmpty())
					return lodPropVariants[0].visualSize;
				// When both lists are empty, size is zero and renderDatas and firstProp are null.
				return Vector3.zero;
			}
		}

		public List<RenderData> renderDatas
		{
			get
			{
				if (!propVariants.IsNullOrEmpty())
					return propVariants[0].renderDatas;
				if (!lodPropVariants.IsNullOrEmpty())
					return lodPropVariants[0].lodLevels[0].chunkable.renderDatas;
				return null;
			}
		}

		public IDistributable firstProp
		{
			get
			{
				if (hasProps)
					return propVariants[0];
				if (hasLODProps)
					return lodPropVariants[0];
				return null;
			}
		}
	}
}
