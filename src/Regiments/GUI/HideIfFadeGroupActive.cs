/*
 * Keeps a canvas group visible only while the fade group found for fgMarker is not fading in. It
 * fades out when that group starts fading in and back in when it starts fading out, each over 0.15
 * s.
 */
using UnityEngine;
using meldefen.Fadeables;

namespace meldefen.Regiments.GUI
{
    public class HideIfFadeGroupActive : MonoBehaviour
    {
        // Fields
        public eCanvasMarkers fgMarker = eCanvasMarkers.SessionMenu;
        public IndependentFadeableCanvasGroup ifcg;
        private FadeGroup fg;

        // Methods
        // When start happens, fade groups are all set up
        private void Start()
        {
            fg = FadeGroupMarkerManager.GetFadeGroup(fgMarker);
            fg.FadeInStarted += FadeInHandler;
            fg.FadeOutStarted += FadeOutHandler;

            ifcg.FadeIn(0.15f);
        }

        private void OnDestroy()
        {
            // Unsubscribes only if the group was found, since the object may be destroyed before
            // Start ran.
            if (NullChecks.isNotNull(fg))
            {
                fg.FadeInStarted -= FadeInHandler;
                fg.FadeOutStarted -= FadeOutHandler;
            }
        }

        private void FadeInHandler()
        {
            ifcg.FadeOut(0.15f);
        }

        private void FadeOutHandler()
        {
            ifcg.FadeIn(0.15f);
        }
    }
}
