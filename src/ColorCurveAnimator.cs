/*
 * Blends between two colors by feeding accumulated frame time through a curve built in the
 * constructor, which also registers the per-frame handler. OnDestroy has to be called to
 * unregister it.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen
{
    public class ColorCurveAnimator
    {
        public Color currentColor { get; protected set; }
        private float t;
        public Color colorA;
        public Color colorB;
        private AnimationCurve animCurve;
        bool scaled = true;

        public ColorCurveAnimator(Color colorA, Color colorB, float period, bool scaled = false)
        {
            this.colorA = colorA;
            this.colorB = colorB;
            this.scaled = scaled;

            if(animCurve == null)
            {
                animCurve = new AnimationCurve();
                animCurve.postWrapMode = WrapMode.PingPong;
                // The keys rise from 0 at time 0 to 1 at half the period and fall back to 0 at the
                // period. With PingPong post-wrap, later times mirror back, so period 2 at t 2.5
                // reads the curve at 1.5.
                animCurve.AddKey(new Keyframe(period * 0.0f, 0.0f));
                animCurve.AddKey(new Keyframe(period * 0.5f, 1.0f));
                animCurve.AddKey(new Keyframe(period * 1.0f, 0.0f));
            }
            MBUpdateManager.active.Subscribe(UpdateHandler);
        }

        public void OnDestroy()
        {
            MBUpdateManager.active.Unsubscribe(UpdateHandler);
        }

        private void UpdateHandler()
        {
            float dt = scaled ? Time.deltaTime : Time.unscaledDeltaTime;
            t += dt;

            float v = animCurve.Evaluate(t);

            this.currentColor = UnityEngine.Color.Lerp(colorA, colorB, v);
        }
    }
}
