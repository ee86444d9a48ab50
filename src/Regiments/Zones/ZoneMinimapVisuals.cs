/*
 * Draws the zone border on the minimap layer instead of in the world.
 */
using UnityEngine;

namespace meldefen.Regiments.Zones
{
	public class ZoneMinimapVisuals : ZoneVisuals
	{
		#region Initialization
		public override void Init()
		{
			queries.LocalPathChanged += RecacheLines;
			core.ZoneMoved += RecacheLines;

			// The width scales with map size: a playMajor of 2000 turns the default width of 6
			// into 12.
			float modifiedWidth = lineWidth * MapInfo.playMajor / 1000f;

			line = CreateLine(MapZoneFactory.active.borderMinimapMaterial, GLOBALS.LAYER_MINIMAP_BIT_OFFSET, modifiedWidth, false);
			line.transform.localScale = Vector3.one * 1.25f;
    
			RecacheLines();
        
		}
		#endregion
	}
}
