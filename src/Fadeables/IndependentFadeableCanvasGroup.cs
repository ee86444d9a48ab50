/*
 * A fader that advances itself, starts hidden, and writes fadeT to its CanvasGroup every frame.
 * The group is interactive and blocks raycasts only at exactly 1.
 */
using UnityEngine;

namespace meldefen.Fadeables
{
    public class IndependentFadeableCanvasGroup : FaderBase
    {
        private CanvasGroup canvasGroup;

        private void Awake()
		{
            fadeT = 0f;
            targetT = 0f;

            canvasGroup = GetComponent<CanvasGroup>();

            // Applying the values here makes the group transparent before the first rendered
            // frame.
            Update();
		}
        private void Update()
        {
            UpdateT();
            UpdateCG();
        }

        private void UpdateCG()
        {
            canvasGroup.alpha = fadeT;
            canvasGroup.interactable = fadeT == 1f ? true : false;
            canvasGroup.blocksRaycasts = fadeT == 1f ? true : false;
        }

        public override void ForceSwitch(bool toActive)
        {
            base.ForceSwitch(toActive);

            // ForceSwitch can run before this component's Awake, e.g. on an inactive object. The
            // CanvasGroup is fetched here if missing so the state applies at once.
            if (canvasGroup == null)
                canvasGroup = GetComponent<CanvasGroup>();

            UpdateCG();
        }
    }
}
