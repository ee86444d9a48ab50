/*
 * Each frame, adds a glitch amount to the GlitchGate on the camera marked CameraWithGlitch. The
 * amount is a curve of the parent FadeGroup's fadeT that is 0 at both ends and 1 at the midpoint,
 * so the glitch shows only during a transition.
 */
using UnityEngine;

namespace meldefen.Fadeables
{
    public class FadeableGlitchEffect : DependentFadeableBase
    {
        private AnimationCurve curve;

        private GlitchGate glitch;

        protected override void Awake()
        {
            base.Awake();

            curve = new AnimationCurve();
            curve.AddKey(new Keyframe(0f, 0f, 5f, 5f));
            curve.AddKey(new Keyframe(0.5f, 1f, 0f, 0f));
            curve.AddKey(new Keyframe(1f, 0f, -5f, -5f));
            curve.postWrapMode = WrapMode.Clamp;
        }

        private void Start()
        {
            glitch = StructMarkerManager.GetGO(eStructureMarkers.CameraWithGlitch).GetComponent<GlitchGate>();
        }

        private void Update()
        {
            if (fg == null)
                return;

            // For example, fadeT 0 or 1 adds 0, and fadeT 0.5 adds 1.
            var eval = curve.Evaluate(fadeT);
            glitch.AddValue(eval);
        }
    }
}
