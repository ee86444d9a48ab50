/*
 * Plays the startup logo sequence over a black background: each canvas in canvasesToDisplay fades
 * in, holds and fades out in turn, then FinalStep fades the background, transitions to the
 * configured canvas group and raises LogoSequenceFinished. When WPUtils.isBuild is false and
 * DEBUG_QuickSkip is set, the logos are skipped after a one-second wait. A key press before the
 * end stops the coroutines and jumps to FinalStep with a quarter of fadeTime.
 */
using meldefen.Fadeables;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI
{
    public class LogoSequenceManager : MonoBehaviour
    {
        public eCanvasMarkers canvasToTransition;

        public List<IndependentFadeableCanvasGroup> canvasesToDisplay;
        public IndependentFadeableCanvasGroup blackBkg;

        public float displayTime = 2f;
        public float fadeTime = 1f;

        public bool DEBUG_QuickSkip = true;

        #region Singleton
        private static SingletonAccessor<LogoSequenceManager> ia = new SingletonAccessor<LogoSequenceManager>();
        public static LogoSequenceManager active
        {
            get
            {
                return ia.instance;
            }
        }
        #endregion


        public event Action LogoSequenceFinished;



        /// <summary>
        /// Set only by FinalStep; once true, Update stops looking for a skip key.
        /// </summary>
        private bool wasShown;


        private void Start()
        {
            // LogoShowCoroutine uses scaled WaitForSeconds, which would never end with timeScale
            // at 0.
            Time.timeScale = 1f;

            wasShown = false;

            if (!WPUtils.isBuild && DEBUG_QuickSkip)
            {
                StartCoroutine(LogoSkipCoroutine());
            }
            else
            {
                StartCoroutine(LogoShowCoroutine());
            }
        }


        private void Update()
        {
            if(wasShown)
            {
                return;
            }

            if (Input.anyKeyDown)
            {
                KeyHit();
            }
        }


        private void KeyHit()
        {
            // Stopping the running coroutine keeps it from reaching FinalStep a second time.
            StopAllCoroutines();
            // With fadeTime 1 the black background fades out over 0.25 seconds.
            FinalStep(fadeTime / 4f);
        }


        private IEnumerator LogoShowCoroutine()
        {
            blackBkg.ForceSwitch(true);

            HideAllCanvases();

            for(int ii = 0; ii < canvasesToDisplay.Count; ii++)
            {
                canvasesToDisplay[ii].FadeIn(fadeTime);
                // With defaults fadeTime 1 and displayTime 2, each logo waits 3 seconds from the
                // start of its fade-in, then 0.5 seconds of fade-out, so 3.5 seconds per logo.
                yield return new WaitForSeconds(fadeTime + displayTime);


                canvasesToDisplay[ii].FadeOut(fadeTime / 2f);
                yield return new WaitForSeconds(fadeTime / 2f);
            }

            FinalStep(fadeTime);
        }


        private IEnumerator LogoSkipCoroutine()
        {
            blackBkg.ForceSwitch(true);

            HideAllCanvases();
            yield return new WaitForSecondsRealtime(1f);

            FinalStep(.5f);
        }


        private void FinalStep(float fadeOutTime)
        {
            wasShown = true;

            HideAllCanvases();
            blackBkg.FadeOut(fadeOutTime);

            // The screen transition always takes 0.5 seconds, whatever fade time was passed in.
            FadeGroupTransitionManager.active.TransitionTo(FadeGroupMarkerManager.GetFadeGroup(canvasToTransition), .5f);

            LogoSequenceFinished?.Invoke();
        }


        private void HideAllCanvases()
        {
            for(int ii = 0; ii < canvasesToDisplay.Count; ii ++)
            {
                canvasesToDisplay[ii].ForceSwitch(false);
            }
        }
    }
}
