/*
 * Label fade variant that measures the cursor's distance in screen pixels to the screen rectangle
 * of the label's selectable area.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{

public class ZoneLabelAlpha : ZoneAlphaBase
{
    [Space( 5f )]
    public LabelSelectableArea selectableArea;

    protected override float GetDistanceFromCursor()
    {
        Vector3 cPos = CursorData.active.screenSpacePosition;
        return selectableArea.GetScreenSpaceRect().DistanceTo( (Vector2)cPos );
    }
}

}
