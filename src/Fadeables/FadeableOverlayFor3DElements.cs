/*
 * Sets this object's CanvasGroup alpha from a curve of the parent FadeGroup's fadeT. The curve
 * rises from 0 to 1 at the midpoint and falls back to 0, so the overlay shows only during a
 * transition.
 */
using UnityEngine;

namespace meldefen.Fadeables
{
    public class FadeableOverlayFor3DElements : DependentFadeableBase
    {
        private AnimationCurve curve;

        private CanvasGroup canvasGroup;

        protected override void Awake()
        {
            base.Awake();
            canvasGroup = GetComponent<CanvasGroup>();

            curve = new AnimationCurve();
            // Tangents of 5 and -5 make the rise and fall steep near both ends. The Clamp
            // post-wrap holds the value at 1 for inputs beyond 1.
            curve.AddKey(new Keyframe(0f, 0f, 5f, 5f));
            curve.AddKey(new Keyframe(0.5f, 1f, 0f, 0f));
            curve.AddKey(new Keyframe(1f, 0f, -5f, -5f));
            curve.postWrapMode = WrapMode.Clamp;
        }

        private void Update()
        {
            if (fg == null)
                return;

            var a = curve.Evaluate(fadeT);

            canvasGroup.alpha = a;
        }
    }
}
