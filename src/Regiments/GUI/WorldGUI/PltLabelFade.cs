/*
 * Fades a platoon label by camera height and visibility. A per-frame coroutine eases the canvas
 * alpha toward a target. The target is zero when the platoon is not visible to the player, and
 * otherwise grows from 0 at 50 units above terrain to 1 at 100. When the platoon starts a Retreat
 * mode change, that coroutine is replaced by a slow fade to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltLabelFade : WorldUIModulePlatoonLinked
    {
        public CanvasGroup canvasGroup;
        public GameObject labelObjectToDisable;

        private bool labelObjectSet;


        protected override void OnEnable() 
        {
            base.OnEnable();

            // Cached once per enable; the optional object is only toggled when it is assigned.
            labelObjectSet = NullChecks.isNotNull(labelObjectToDisable);

            // FadeUpdate first sets alpha to 0, so the label fades in from nothing on each enable.
            StartCoroutine(FadeUpdate());

            platoon.events.ModeChangeStarted += ModeChangedHandler;
        }
        
        private void OnDisable() 
        {
            platoon.events.ModeChangeStarted -= ModeChangedHandler;
        }


        private void ModeChangedHandler(ePltMode newMode) 
        {
            if (newMode == ePltMode.Retreat)  // Stop normal updating and start fading
            {
                // Unsubscribing here turns the later removal in OnDisable into a no-op, which C#
                // delegate removal permits.
                platoon.events.ModeChangeStarted -= ModeChangedHandler;
                // Stops FadeUpdate so the two coroutines do not fight over the alpha.
                StopAllCoroutines();
                StartCoroutine(FadeOut());
            }
        }


        private IEnumerator FadeUpdate() 
        {
            canvasGroup.alpha = 0f;
            
            while (true) 
            {
                // Example: a camera 75 above the coarse terrain height gives normDist 0.5, so the
                // target alpha is 0.5 when the platoon is visible and 0 when not.
                float camToTerrainY = Mathf.Max(0, cameraTransform.position.y - MapHeightQueries.GetCoarseHeightAt(cameraTransform.position));
                float normDist = Mathf.InverseLerp(50, 100, camToTerrainY);
                int platoonLOSMask = platoon.IsVisibleToPlr() ? 1 : 0;

                float targetAlpha = Mathf.Min(Mathf.Clamp(normDist, 0f, 1f), platoonLOSMask);

                // Uses unscaled time, so the fade keeps running when the time scale is changed.
                canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, targetAlpha, 2.5f * Time.unscaledDeltaTime);

                // The object is set active only while the alpha is above zero.
                if (labelObjectSet) labelObjectToDisable.SetActiveLazy(canvasGroup.alpha > 0f);

                yield return null;
            }
        }

        private IEnumerator FadeOut() 
        {
            while (canvasGroup.alpha > 0f)
            {
                // Eases by a fifth of the unscaled frame time, much slower than the 2.5 factor
                // used in FadeUpdate.
                canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 0f, Time.unscaledDeltaTime/5);

                yield return null;
            }
        }
    }
}
