/*
 * A FaderBase that advances its own fadeT every frame and is the source that dependent fadeables
 * read through GetComponentInParent. Unless independent is set, it registers with
 * FadeGroupTransitionManager.active while enabled and unregisters when disabled. FadeIn and
 * FadeOut raise their started events only when the new target differs from the current value.
 */
using System;
using UnityEngine;

namespace meldefen.Fadeables
{
    public class FadeGroup : FaderBase
    {
        /// <summary>
        /// Sets both fadeT and targetT in Awake, so the group begins fully hidden (0) or fully
        /// shown (1) with no transition playing.
        /// </summary>
        public bool startFaded = true;
        
        public bool independent;

        public event Action FadeInStarted;
        public event Action FadeOutStarted;

        private void Awake()
        {
            fadeT = startFaded ? 0 : 1;
            targetT = startFaded ? 0 : 1;
        }

        private void OnEnable()
        {
            if (!independent)
                FadeGroupTransitionManager.active.RegisterFadeGroup(this);
        }
        private void OnDisable()
        {
            if (!independent)
            {
                // Skips unregistering when no manager is active, so disabling the group does not
                // throw a null reference.
                if (FadeGroupTransitionManager.active == null)
                    return;

                FadeGroupTransitionManager.active.UnregisterFadeGroup(this);
            }
                
        }

        private void Update()
        {
            UpdateT();
        }

        public override void FadeIn(float time = 0.15f)
        {
            base.FadeIn(time);

            // base.FadeIn has already set targetT to 1, so isReady is false only when fadeT is
            // below 1. FadeIn on a fully shown group raises no event.
            if (!isReady)
                FadeInStarted?.Invoke();
        }
        public override void FadeOut(float time = 0.15f)
        {
            base.FadeOut(time);

            if (!isReady)
                FadeOutStarted?.Invoke();
        }

        public void ForceSwitch(bool toActive, bool isSilent)
        {
            ForceSwitch(toActive);

            // A non-silent switch still raises the matching started event, even though fadeT has
            // already jumped to its target.
            if (!isSilent & toActive)
                FadeInStarted?.Invoke();
            else if (!isSilent && !toActive)
                FadeOutStarted?.Invoke();
        }
    }
}
