/*
 * Placement visual for air strikes that can also rate the anti-air threat around the placement
 * point. When assessADA is set, Init fades in the threat panel and starts a coroutine. Every
 * quarter second of real time, the coroutine counts nearby enemy anti-air platoons and shows Low
 * or High, colouring both the label and the line icon. Finish stops the coroutine and snaps the
 * panel off, while Show and Hide only fade it.
 */
using System.Collections;
using System.Collections.Generic;

using meldefen.Fadeables;
using meldefen.Localization;
using meldefen.Regiments.Platoons;

using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI.TacAid
{

public class AirStrikeTacAidPlacementVisuals : TacAidPlacementVisuals
{
    [Space( 5f )]
    public bool assessADA = false;

    public IndependentFadeableCanvasGroup adaifcg;

    public Image lineIcon;

    public L10NTextReplacer adaThreatLevel;

    public Color lowADAColor;

    public Color highADAColor;

    protected float[] rangeVariability;

    public override void Init( Color color, float radius )
    {
        base.Init( color, radius );

        if( assessADA )
        {
            adaifcg.FadeIn( 0.25f );
            StartCoroutine( ADAThreatUpdate() );
        }
    }

    public override void Finish()
    {
        base.Finish();
        StopAllCoroutines();

        if( assessADA )
            adaifcg.ForceSwitch( false );
    }

    public override void Show()
    {
        base.Show();

        if( assessADA )
            adaifcg.FadeIn( 0.25f );
    }

    public override void Hide()
    {
        base.Hide();

        if( assessADA )
            adaifcg.FadeOut( 0.15f );
    }

    private IEnumerator ADAThreatUpdate()
    {
        if( rangeVariability == null )
        {
            rangeVariability = new float[6];
        }

        // Random offsets are rerolled on each start and shared by enemy index modulo six, so the
        // estimate stays stable during one placement but differs from the true distances.
        for( int i = 0; i < rangeVariability.Length; i++ )
        {
            rangeVariability[i] = Random.Range( -250f, 500f );
        }

        // The enemy list is fetched once per coroutine start.
        var enemyPlts = GameQueries.GetEnemyPlatoonsFor( GameQueries.activePlayer );

        while( true )
        {
            int threats = 0;

            for( int i = 0; i < enemyPlts.Count; i++ )
            {
                var plt = enemyPlts[i];
                if( !NullChecks.isNull( plt ) && plt.parameters.isAA )
                {
                    float variability = rangeVariability[i % rangeVariability.Length];

                    // An offset of 475 or more drops that platoon entirely, which happens for
                    // about one thirtieth of the possible offsets.
                    if( variability >= 475f )
                        continue;

                    float dist = plt.DistanceTo( this.transform.position ) + variability;

                    // Example: a non-SAM AA platoon 600 away with an offset of 150 gives 750,
                    // which is over 700, so it is not counted; a SAM at the same distance would
                    // be.
                    float range = plt.parameters.displayType == eDisplayType.SAM ? 1500f : 700f;

                    if( dist <= range )
                        threats++;
                }
            }

            // One threat still reads Low; two or more read High.
            if( threats <= 1 )
            {
                adaThreatLevel.SetID( "LS_Low" );
                adaThreatLevel.text.color = this.lowADAColor;
                this.lineIcon.color = this.lowADAColor;
            }
            else
            {
                adaThreatLevel.SetID( "LS_High" );
                adaThreatLevel.text.color = this.highADAColor;
                this.lineIcon.color = this.highADAColor;
            }

            yield return new WaitForSecondsRealtime( 0.25f );
        }
    }
}
}
