/*
 * Fades a zone's world-space canvas group to the lowest of four levels: camera distance, cursor
 * distance, camera height and a forced Show or Hide level. Once scene setup is done, a coroutine
 * recomputes the target about every 0.05 real seconds, while Update eases the current and forced
 * values toward their targets. Subclasses supply the cursor distance.
 */
using System.Collections;

using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{

public abstract class ZoneAlphaBase : WorldUIModuleBase
{
    public CanvasGroup cgToModify;

    public FloatRange alphaRange = new FloatRange(0f, 1f);

    [Space( 5f )]
    public FloatRange distRange = new FloatRange(100f, 500f);

    public FloatRange cursorDistRange = new FloatRange(0.02f, 0.06f);

    private float targetAlpha = 0f;

    private float currAlpha = 0f;

    private float forceAlpha = 0f;

    private float forceTargetAlpha = 1f;


    public void Show() => forceTargetAlpha = 1f;

    public void Hide() => forceTargetAlpha = 0f;

    protected void OnEnable()
    {
        this.forceTargetAlpha = 1f;
        // Re-enabling restores full forced visibility, undoing an earlier Hide.
        StartCoroutine( ZoneAlphaUpdate() );
    }

    private void Update()
    {
        // Easing uses unscaled time, so fades continue while the game is paused.
        forceAlpha = Mathf.Lerp( forceAlpha, forceTargetAlpha, Time.unscaledDeltaTime * 3f );
        currAlpha = Mathf.Lerp( currAlpha, targetAlpha, Time.unscaledDeltaTime * 3f );
    }

    private IEnumerator ZoneAlphaUpdate()
    {
        // The random start delay and interval spread many zones' updates across frames.
        yield return new WaitForSecondsRealtime( Random.Range( 0f, 0.02f ) );
        var wfs = new WaitForSecondsRealtime( 0.05f + Random.Range( 0f, 0.01f ) );

        while( true )
        {
            if( GameQueries.isSceneSetupDone )
            {
                this.targetAlpha = UpdataTargeAlpha();
                this.cgToModify.alpha = currAlpha;
            }

            yield return wfs;
        }
    }

    protected virtual float UpdataTargeAlpha()
    {
        // Alpha based on distance from camera
        var dist = Vector3.Distance( this.rectTransform.position, this.cameraTransform.position );
        var dAmt = this.distRange.InverseLerp( dist );
        var a1 = this.alphaRange.Lerp( dAmt );

        // Alpha based on distance from cursor
        float scrnPxDist = GetDistanceFromCursor();
        // Dividing by screen width turns the cursor range into a fraction of the width: with the
        // defaults on a 1920-pixel screen, 0.02 and 0.06 are about 38 and 115 pixels.
        var c01Val = this.cursorDistRange.InverseLerp( scrnPxDist / Screen.width );
        var a2 = this.alphaRange.Lerp( c01Val );

        // Lower alpha when camera is low
        float camHeight = Mathf.Max( 0f, camera.transform.position.y - MapHeightQueries.GetCoarseHeightAt( camera.transform.position ) );
        // A camera 50 or less above the ground still leaves 0.1, and 150 or more gives 1.
        float a3 = Mathf.Clamp( Mathf.InverseLerp( 50f, 150f, camHeight ), 0.1f, 1f );

        float finalTargetAlpha = Mathf.Min( a1, a2, a3 );

        // Mix in forced map setting
        return Mathf.Min( forceAlpha, finalTargetAlpha );
    }

    protected abstract float GetDistanceFromCursor();
}

}
