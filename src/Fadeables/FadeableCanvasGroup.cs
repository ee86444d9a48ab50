/*
 * Copies the parent FadeGroup's fadeT onto this object's CanvasGroup alpha at Start and every
 * frame. The group takes input and blocks raycasts only when fully visible.
 */
using UnityEngine;

namespace meldefen.Fadeables
{
    public class FadeableCanvasGroup : DependentFadeableBase
    {
        private AnimationCurve curve;

        private CanvasGroup canvasGroup;

        protected override void Awake()
        {
            base.Awake();
            canvasGroup = GetComponent<CanvasGroup>();

            curve = new AnimationCurve();
            curve.AddKey(new Keyframe(0f, 0f, 5f, 5f));
            curve.AddKey(new Keyframe(1f, 1f, 0f, 0f));
            curve.postWrapMode = WrapMode.Clamp;
        }

        private void Start()
        {
            UpdateCG();
        }

        private void Update()
        {
            UpdateCG();
        }

        private void UpdateCG()
        {
            // Does nothing when no FadeGroup was found among the parents.
            if (fg == null)
                return;

            canvasGroup.alpha = fadeT;
            // Any partial value, e.g. fadeT 0.99, leaves the group non-interactive and transparent
            // to raycasts.
            canvasGroup.interactable = fadeT == 1f ? true : false;
            canvasGroup.blocksRaycasts = fadeT == 1f ? true : false;
        }
    }
}
