/*
 * Base placement visual for tactical aids, made of a marker, a point light, a canvas group and a
 * ground outline circle that Init colours and fades in. Show and Hide fade these parts in and out,
 * while Finish snaps them off. Subclasses replace SetupLine to change the outline shape.
 */
using System.Linq;

using meldefen.Fadeables;
using meldefen.Math3d;

using UnityEngine;
using UnityEngine.Serialization;

namespace meldefen.Regiments.GUI.WorldGUI.TacAid
{
public class TacAidPlacementVisuals : MonoBehaviour
{
    public const float MarkerSize = 40f;

    public TacAidTargetMarker marker;

    public Light light;

    public IndependentFadeableCanvasGroup ifcg;

    [Space( 5f )]
    public LineRenderer radiusLine;

    public LineFader lineFader;

    protected Color color;

    public virtual void Init( Color color, float radius )
    {
        this.color = color;

        marker.Show( color, MarkerSize );

        // The outline uses the aid colour at 0.33 alpha, set before RecacheColor and the fade-in
        // that follow.
        radiusLine.startColor = radiusLine.endColor = color._SwitchAlpha( 0.33f );
        lineFader.RecacheColor();
        SetupLine( radius );
        lineFader.FadeIn( 0.25f );
        ifcg.FadeIn( 0.25f );
        light.enabled = true;

        // Light range follows the radius within 15 to 50, so a radius of 100 gives 50 and a radius
        // of 5 gives 15.
        light.range = Mathf.Clamp( radius, 15f, 50f );
        light.color = color;
    }

    public virtual void Finish()
    {
        marker.Hide();
        light.enabled = false;
        lineFader.ForceSwitch( false );
        ifcg.ForceSwitch( false );
    }

    public virtual void Show()
    {
        marker.Show( color, MarkerSize );
        light.enabled = true;
        lineFader.FadeIn( 0.25f );
        ifcg.FadeIn( 0.25f );
    }

    public virtual void Hide()
    {
        marker.Hide();
        light.enabled = false;
        lineFader.FadeOut( 0.15f );
        ifcg.FadeOut( 0.15f );
    }

    protected virtual void SetupLine( float radius )
    {
        radiusLine.positionCount = 120;
        radiusLine.SetPositions( Construct.MakeCircleXZ( Vector3.zero, radius, 120 ).ToArray() );
        radiusLine.loop = true;
    }
}

}
