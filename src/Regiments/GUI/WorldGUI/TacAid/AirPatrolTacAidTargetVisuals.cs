/*
 * Target visual for air patrols. It draws a square outline with sides twice the given size and
 * takes its duration from the air package's patrol duration, so parameters must be
 * AirPatrolTacAidParameters.
 */
using System.Collections.Generic;

using meldefen.Math3d;
using meldefen.Regiments.TacAids;

using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI.TacAid
{

public class AirPatrolTacAidTargetVisuals : TacAidTargetVisuals
{
    public override float duration => (parameters as AirPatrolTacAidParameters).airPackage.patrolDuration;

    protected override void SetupLine( float size )
    {
        List<Vector3> points = Construct.MakeRectangle( Vector3.zero, size * 2f, size * 2f );

        radiusLine.positionCount = points.Count;
        radiusLine.SetPositions( points.ToArray() );
        radiusLine.loop = true;
    }
}
}
