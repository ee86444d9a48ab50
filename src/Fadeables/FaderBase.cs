/*
 * Keeps a fade value fadeT that moves toward targetT each time a subclass calls UpdateT, covering
 * the full 0–1 span in fadeTime seconds of scaled or unscaled time. FadeIn and FadeOut only set
 * the target and the speed. The delayed versions set the target from a coroutine after a wait, and
 * ForceSwitch jumps both values at once. Subclasses decide when UpdateT runs and what the value
 * drives.
 */
using System.Collections;
using UnityEngine;

namespace meldefen.Fadeables
{
    public abstract class FaderBase : MonoBehaviour
    {
        public bool useUnscaledTime = true;

        public const float StandardFadeTime = 0.15f;
        protected float fadeTime = StandardFadeTime;

        /// <summary>
        /// These exact comparisons work because MoveTowards lands exactly on the target at the end
        /// of a fade.
        /// </summary>
        public bool isVisible => fadeT == 1f;
        public bool isHidden => fadeT == 0f;
        public bool isReady => fadeT == targetT;

        public float fadeT { get; protected set; }
        public float targetT { get; protected set; }
        /// <summary>
        /// For example, fadeTime 0.15 at 60 fps gives a step of about 0.111, so a full fade takes 9
        /// frames.
        /// </summary>
        protected float fadeStep => (useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) / fadeTime;

        protected virtual void UpdateT()
        {
            fadeT = Mathf.MoveTowards(fadeT, targetT, fadeStep);
        }

        public virtual void FadeIn(float time = StandardFadeTime)
        {
            fadeTime = time;
            FadeIn();
        }
        public virtual void FadeOut(float time = StandardFadeTime)
        {
            fadeTime = time;
            FadeOut();
        }

		public virtual void FadeIn_Delayed(float delay = StandardFadeTime, float time = StandardFadeTime)
		{
			fadeTime = time;

			// Already fully shown: any pending delayed fade is cancelled and the target stays at 1
			// with no wait.
			if (fadeT == 1f)
			{
				StopAllCoroutines();
				targetT = 1f;
				return;
			}

			// An inactive or disabled object cannot start a coroutine, so the call is dropped and
			// targetT is left unchanged.
			if (this.isActiveAndEnabled)
			{
				StopAllCoroutines();
				// StopAllCoroutines also cancels a pending delayed fade in the opposite direction,
				// along with any other coroutine started on this component.
				StartCoroutine(DelayedFadeIn(delay));
			}
		}
		public virtual void FadeOut_Delayed(float delay = StandardFadeTime, float time = StandardFadeTime)
		{
			fadeTime = time;

			if (fadeT == 0f)
			{
				StopAllCoroutines();
				targetT = 0f;
				return;
			}

			if (this.isActiveAndEnabled)
			{
				StopAllCoroutines();
				StartCoroutine(DelayedFadeOut(delay));
			}
		}

		IEnumerator DelayedFadeIn(float delay)
		{
			// Waits on the same clock the fade step uses.
			if (useUnscaledTime)
				yield return new WaitForSecondsRealtime(delay);
			else
				yield return new WaitForSeconds(delay);

			FadeIn();
		}
		IEnumerator DelayedFadeOut(float delay)
		{
			if (useUnscaledTime)
				yield return new WaitForSecondsRealtime(delay);
			else
				yield return new WaitForSeconds(delay);

			FadeOut();
		}

		private void FadeIn()
        {
            targetT = 1f;
        }
        private void FadeOut()
        {
            targetT = 0f;
        }

        /// <summary>
        /// Setting both values makes isReady true at once, so no transition plays.
        /// </summary>
        public virtual void ForceSwitch(bool toActive)
        {
            targetT = toActive ? 1 : 0;
            fadeT = targetT;
        }
    }
}
