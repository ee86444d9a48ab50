/*
 * Recolours a zone's world and minimap outlines every frame while keeping each line's existing
 * alpha.
 */
using meldefen.Regiments.Zones;

using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{

public class ZoneColorBySide : ZoneUIModule
{
    protected const float sameSideReduction = 0.5f;

    protected override void Start()
    {
        base.Start();
    }

    protected virtual void Update()
    {
        // Zones held by the viewing player's side are drawn at half the allegiance colour's RGB.
        var ownerColor = zone.allegiance.allegianceColor * ( zone.allegiance.BelongsTo(GameQueries.activePlayer.side) ? sameSideReduction : 1f ) ;
        ChangeLine( zone.visuals.line, ownerColor );

        // On the minimap, zones belonging to the White side use the global active colour instead.
        var mmColor = zone.allegiance.BelongsTo(eSides.White) ? GlobalColors.activeColor : zone.allegiance.allegianceColor;
        ChangeLine( zone.mmVisuals.line, mmColor );
    }

    protected virtual void ChangeLine( LineRenderer line, Color color )
    {
        line.startColor = line.startColor._SwitchRGB( color );
        line.endColor = line.endColor._SwitchRGB( color );
    }
}

}
