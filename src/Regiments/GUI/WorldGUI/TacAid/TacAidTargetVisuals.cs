/*
 * World visual for a placed tactical aid. Initialize stores the parameters, starts the effects and
 * marker for the aid's duration, draws the outline at the visual area, writes the two-part name
 * and fades in. It then starts two coroutines: one counts the remaining time down on screen and
 * fades out at zero, and one destroys the whole object once all child particle systems have
 * stopped.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using meldefen.Fadeables;
using meldefen.Localization;
using meldefen.Math3d;
using meldefen.Regiments.TacAids;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI.TacAid
{

public class TacAidTargetVisuals : MonoBehaviour
{
    public const float MarkerSize = 40f;

    public TacAidTargetEffects effects;

    public TacAidTargetMarker marker;

    public IndependentFadeableCanvasGroup ifcg;

    public TextMeshProUGUI taName;

    public TextMeshProUGUI totValue;

    public L10NTextReplacer taNameLocID;

    public Image edgeLine;

    [Space( 5f )]
    public LineRenderer radiusLine;

    public LineFader lineFader;

    protected TacAidParametersBase parameters;

    public virtual float duration => parameters.warmUpTime;

    public virtual void Initialize( Color color, TacAidParametersBase parameters )
    {
        this.parameters = parameters;

        // effects and marker are optional, but the other references are used without checks.
        if( effects != null )
            effects.SetDuration( this.duration );

        if( marker != null )
            marker.Show( color, MarkerSize, this.duration );

        SetupLine( parameters.visualArea );

        this.edgeLine.color = color;
        this.radiusLine.startColor = radiusLine.endColor = color._SwitchAlpha( 0.4f );
        lineFader.RecacheColor();

        taNameLocID.SetID( new string[] { parameters.string1LocID, "\n", parameters.string2LocID } );

        lineFader.FadeIn( 0.5f );
        ifcg.FadeIn( 0.5f );

        StartCoroutine( FadeOutCoroutine( this.duration ) );
        StartCoroutine( LifetimeCoroutine() );
    }

    protected virtual void SetupLine( float radius )
    {
        radiusLine.positionCount = 120;
        radiusLine.SetPositions( Construct.MakeCircleXZ( Vector3.zero, radius, 120 ).ToArray() );
        radiusLine.loop = true;
    }

    protected IEnumerator FadeOutCoroutine( float delay )
    {
        var timeLeft = delay;

        while( timeLeft > 0f )
        {
            totValue.text = TimerManager.TimeToString( timeLeft );
            // Counts down in scaled time, so a paused game also pauses the countdown.
            timeLeft -= Time.deltaTime;

            yield return null;
        }

        ifcg.FadeOut( 1f );
        lineFader.FadeOut( 1f );
    }

    protected IEnumerator LifetimeCoroutine()
    {
        // Particle systems are collected once; if there are none, dead stays true and Destroy is
        // called on the first pass, inside Initialize itself.
        var particleSystems = GetComponentsInChildren<ParticleSystem>().ToList();
        // Polls every 0.1 seconds of scaled time.
        var wfs = new WaitForSeconds( 0.1f );

        while( true )
        {
            bool dead = true;
            for( int i = 0; i < particleSystems.Count; i++ )
            {
                if( particleSystems[i].isPlaying )
                    dead = false;
            }

            if( dead )
            {
                Destroy( gameObject );
                break;
            }

            yield return wfs;
        }
    }
}
}
