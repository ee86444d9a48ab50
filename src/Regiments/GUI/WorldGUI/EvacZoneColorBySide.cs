/*
 * Colors an evacuation zone's world and minimap outlines each frame from what the zone reports as
 * present. It stores both colors in public properties, so EvacZoneLabel can match its text to
 * them.
 */
using UnityEngine;
using meldefen.Regiments.Zones;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class EvacZoneColorBySide : ZoneColorBySide
    {
        private EvacZone evacZone;

        /// <summary>
        /// Refreshed every Update. It holds the default color until the first frame.
        /// </summary>
        public Color mainColor { get; protected set; }
        public Color minimapColor { get; protected set; }

        protected override void Start()
        {
            base.Start();

            evacZone = gameObject.GetComponent<EvacZone>();
        }

        protected override void Update()
        {
            mainColor = GetColor();
            minimapColor = GetColor(true);

            ChangeLine(zone.visuals.line, mainColor);
            ChangeLine(zone.mmVisuals.line, minimapColor);
        }

        protected Color GetColor(bool forMinimap = false)
        {
            if (evacZone.isEnemyPresent)
            {
                // An enemy takes priority over a transport. The result is a quarter of the way
                // from white to the Red side's color.
                return Color.Lerp(GlobalColors.white, eSides.Red.SideToColor(), 0.25f);
            }
            else if(evacZone.isTransportPresent)
            {
                return Color.Lerp(GlobalColors.white, eSides.Blue.SideToColor(), 0.25f);
            }
            else
            {
                // Only the empty case differs by target: the minimap uses the active color, and
                // the world outline uses white.
                return forMinimap ? GlobalColors.activeColor : GlobalColors.white;
            }
        }
    }
}
