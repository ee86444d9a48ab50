/*
 * Scene singleton that frames a screen rectangle. It moves and sizes a mask rect over the target
 * and fades a focus group and an optional background dim in, each over 0.5 s. Hide fades both out.
 */
using UnityEngine;
using meldefen.Fadeables;

namespace meldefen.Regiments.GUI
{
    public class UIFocusMask : MonoBehaviour
    {
        // Fields
        [SerializeField]
        private IndependentFadeableCanvasGroup bkgMaskIFCG;
        [SerializeField]
        private IndependentFadeableCanvasGroup focusIFCG;
        [SerializeField]
        private RectTransform maskTr;
        private static SceneSingletonAccessor<UIFocusMask> _active = new SceneSingletonAccessor<UIFocusMask>(false);

        // Properties
        public static UIFocusMask active { get => _active.instance;}

        private void Awake()
        {
            // Both groups start hidden, without a fade.
            bkgMaskIFCG.ForceSwitch(false);
            focusIFCG.ForceSwitch(false);
        }

        /// <summary>
        /// Resolves the marker to a screen rectangle through UIFocusMarkerManager, then behaves as
        /// Focus(Rect).
        /// </summary>
        public void Focus(eFocusMarkers marker, bool hideMask = true)
        {
            Rect rect = UIFocusMarkerManager.GetScreenRect(marker);
            Focus(rect, hideMask);
        }

        /// <summary>
        /// With hideMask false the background dim fades out, so only the focus frame stays visible
        /// around the rectangle.
        /// </summary>
        public void Focus(Rect rect, bool hideMask = true)
        {
            if (hideMask)
            {
                bkgMaskIFCG.FadeIn(0.5f);
            }
            else
            {
                bkgMaskIFCG.FadeOut(0.5f);
            }
            focusIFCG.FadeIn(0.5f);
            AdjustMask(rect);
        }

        private void AdjustMask(Rect rect)
        {
            maskTr.position = rect.center;
            // Dividing by lossyScale turns screen-space size into local units: a 200×100 rect
            // under scale 0.5 gives a size of 400×200.
            float width = rect.width / maskTr.lossyScale.x;
            float height = rect.height / maskTr.lossyScale.y;

            maskTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            maskTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }

        public void Hide(float time = 0.5f)
        {
            bkgMaskIFCG.FadeOut(time);
            focusIFCG.FadeOut(time);
        }
    }
}
