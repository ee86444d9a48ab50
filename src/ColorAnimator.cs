/*
 * Blends between two colors each frame through a handler registered with MBUpdateManager.active in
 * the constructor, and callers read currentColor. The object is not a component, so OnDestroy has
 * to be called explicitly to drop that subscription.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen
{
    public class ColorAnimator
    {
        public Color currentColor { get; protected set; }
        private float t;
        private float period;
        public Color colorA;
        public Color colorB;
        private bool scaled = false;
        private eMode mode;

        public enum eMode
        {
            Repeat,
            PingPong
        }

        public ColorAnimator(Color colorA, Color colorB, float period = 0.5f, eMode mode = eMode.PingPong, bool scaled = false)
        {
            this.colorA = colorA;
            this.colorB = colorB;
            this.mode = mode;
            this.period = period;
            this.scaled = scaled;

            MBUpdateManager.active.Subscribe(UpdateHandler);
        }

        public void OnDestroy()
        {
            MBUpdateManager.active.Unsubscribe(UpdateHandler);
        }

        private void UpdateHandler()
        {
            switch (mode)
            {
                case eMode.Repeat:
                {
                    // Repeat adds each frame's time to t and wraps it into [0, period), so the
                    // blend jumps from colorB back to colorA at the end of every cycle.
                    t = Mathf.Repeat(t + (scaled ? Time.deltaTime : Time.unscaledDeltaTime), period);
                }
                break;
                case eMode.PingPong:
                {
                    // PingPong ignores the stored t and recomputes it from the clock. For example,
                    // period 0.5 at time 0.7 gives t 0.3 and a blend of 0.6.
                    t = Mathf.PingPong(scaled ? Time.time : Time.unscaledTime, period);
                }
                break;
            }
            // t is divided by period so the blend spans the full 0..1 range over each cycle.
            this.currentColor = UnityEngine.Color.Lerp(colorA, colorB, t / period);
        }

        public float getT { get { return t; } }
    }
}
