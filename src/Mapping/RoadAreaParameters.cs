/*
 * Asset pairing a road parameters asset with a road type, delineator props and their spacing, and
 * a wall with its offset.
 */
using meldefen.Mapping.PropAreaConstruction;
using UnityEngine;

namespace meldefen.Mapping
{
	[CreateAssetMenu(menuName = "Map/AreaParameters/RoadArea")]
	public class RoadAreaParameters : AreaParametersBase
	{
		public enum eRoadType { Primary, Secondary, Dirt, Highway }

		public RoadParameters roadParameters;
		public eRoadType roadType;

		public MultiPropParameters delinator;
		/// <summary>
		/// Equal bounds of 150 make the default step fixed rather than random.
		/// </summary>
		public FloatRange delineatorStep = new FloatRange(150, 150f);

		public float wallOffset = .5f;
		public WallParameters wall;
	}
}
