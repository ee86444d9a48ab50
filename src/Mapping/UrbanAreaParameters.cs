/*
 * Asset holding urban area settings: type, building and tree distributables, decal materials, road
 * extra width, debris, row count, placement chance and spacing offsets.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Mapping.PropAreaConstruction;

namespace meldefen.Mapping
{
	[CreateAssetMenu(menuName = "Map/AreaParameters/Urban")]
	public class UrbanAreaParameters : AreaParametersBase
	{
		public enum eUrbanType { Residental, Industrial, Farming }
		public eUrbanType urbType;
		public List<IDistributable> buildings;
		public List<Material> urbanDecalMats;
		/// <summary>
		/// Range attributes only bound values entered in the inspector; values set from code are
		/// not clamped.
		/// </summary>
		[Range(0, 20)]
		public float roadExtraWidth;

		public List<IDistributable> treeParameters;
		public IDistributable debris;

		/// <summary>
		/// Row count is limited to 1 through 4 in the inspector.
		/// </summary>
		[Range(1, 4)]
		public int buildingRowCount = 2;
		[Range(0, 1)]
		public float basePlacementChance = .9f;

		[Range(0, 100)]
		public float nextPosMinOffset = 5f;

		[Range(0, 100)]
		public float nextPosMaxOffset = 35f;

		public float shapeOffset = -30f;
	}
}
