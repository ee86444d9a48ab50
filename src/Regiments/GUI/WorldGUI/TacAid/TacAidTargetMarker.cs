/*
 * Ground marker image for a tactical aid, scaled so the given radius fits it and recoloured every
 * frame in Update. One Show overload keeps a steady colour at maxAlpha. The other fades alpha out
 * over a warm-up timer and takes its colour from an animator. Hide and the plain Show discard any
 * existing animator.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI.TacAid
{

public class TacAidTargetMarker : MonoBehaviour
{
    public float maxAlpha = 0.33f;

    public Image image;

    protected Camera camera;

    protected Transform cameraTransform;


    private MBTimer fadeTimer;

    private ColorCurveAnimator colorAnim;

    private void Awake()
    {
        this.image.enabled = false;

        this.camera = CameraMarkerManager.GetCamera( eCameraMarkers.Main );
        this.cameraTransform = camera.transform;
    }

    private void Update()
    {
        float finalAlpha;
        Color finalColor;

        // With a timer, alpha falls from maxAlpha to zero as the timer's relative time goes from 0
        // to 1.
        finalAlpha = fadeTimer == null ? maxAlpha : Mathf.Lerp( maxAlpha, 0f, fadeTimer.relativeTime ) ;
        finalColor = colorAnim == null ? image.color : colorAnim.currentColor;

        // Depth fade
        float height = Mathf.Max( 0f, cameraTransform.position.y - MapHeightQueries.GetCoarseHeightAt( cameraTransform.position ) );
        var separatedDepthAlpha = Mathf.InverseLerp( 50f, 150f, height );
        finalAlpha = Mathf.Min( finalAlpha, separatedDepthAlpha );

        image.color = finalColor._SwitchAlpha( finalAlpha );
    }

    void OnDestroy() => DiscardColorAnim();

    private void DiscardColorAnim()
    {
        if( colorAnim != null )
            colorAnim.OnDestroy();

        colorAnim = null;
    }

    public void Show( Color color, float radius )
    {
        SetRadius( radius );

        image.enabled = true;
        image.color = color._SwitchAlpha( maxAlpha );

        fadeTimer = null;
        DiscardColorAnim();
    }

    public void Show( Color color, float radius, float warmUpTime )
    {
        SetRadius( radius );

        image.enabled = true;
        image.color = color;
        fadeTimer = TimerManager.active.GetTimer( warmUpTime );
        colorAnim = new ColorCurveAnimator( color, color * 2f, 2f, false );
    }

    public void Hide()
    {
        StopAllCoroutines();
        image.enabled = false;
        fadeTimer = null;
        DiscardColorAnim();
    }

    private void SetRadius( float radius )
    {
        // The scale is the diameter, twice the radius.
        transform.localScale = new Vector3( radius * 2f, radius * 2f, 1f );
    }
}
}
