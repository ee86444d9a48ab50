/*
 * Stands in for a fade on objects that cannot blend. After a real-time delay of time × switchAtT
 * it switches every direct child on or off. Each new FadeIn or FadeOut cancels any switch still
 * pending.
 */
using System.Collections;
using UnityEngine;

namespace meldefen.Fadeables
{
    public class FadeableChildrenGroup : MonoBehaviour, IFadeable
    {
		[Range(0f, 1f)]
		public float switchAtT = 1f;

        private IEnumerator FadeCoroutine(bool doEnable, float time)
        {
            // For example, time 0.15 with switchAtT 1 switches after 0.15 s, and with 0.5 after
            // 0.075 s. The wait ignores Time.timeScale.
            WaitForSecondsRealtime wfsr = new WaitForSecondsRealtime(time * switchAtT);
            yield return wfsr;

            this.HardSwitch(doEnable);
        }

        public void FadeIn(float time)
        {
            StopAllCoroutines();
            StartCoroutine(FadeCoroutine(true, time));
        }
        public void FadeOut(float time)
        {
            StopAllCoroutines();
            StartCoroutine(FadeCoroutine(false, time));
        }

        public void HardSwitch(bool toActive)
        {
            // Iterating a Transform visits only immediate children; deeper objects follow through
            // their parent's active state.
            foreach (Transform child in gameObject.transform)
                child.gameObject.SetActive(toActive);
        }
    }
}
