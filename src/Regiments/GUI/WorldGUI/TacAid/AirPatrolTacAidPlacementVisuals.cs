/*
 * Placement visual for air patrols that draws the area outline as a closed square whose sides are
 * twice the given size, in place of the base circle.
 */
using System.Collections.Generic;

using meldefen.Math3d;

using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI.TacAid
{

public class AirPatrolTacAidPlacementVisuals : TacAidPlacementVisuals
{
    protected override void SetupLine( float size )
    {
        List<Vector3> points = Construct.MakeRectangle( Vector3.zero, size * 2f, size * 2f );

        radiusLine.positionCount = points.Count;
        radiusLine.SetPositions( points.ToArray() );
        radiusLine.loop = true;
    }
}
}
