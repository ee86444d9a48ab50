/*
 * Supplies the zone-specific distance that ZoneAlphaBase uses. The distance runs from the nearest
 * ZoneCore in the parent chain to the cursor's terrain position.
 */
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class ZoneAlpha : ZoneAlphaBase
    {
        ZoneCore zone;
        protected override void Start()
        {
            base.Start();

            zone = GetComponentInParent<ZoneCore>();
        }

        protected override float GetDistanceFromCursor()
        {
            // The distance is computed by the zone's own queries, so its shape decides how near
            // the cursor counts.
            return zone.queries.GetDistanceTo(CursorData.active.terrainPosition);
        }
    }
}
