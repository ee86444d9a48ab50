/*
 * Drives the AnalogGlitch on the same GameObject from the largest value gathered each frame, and
 * switches it off when that value is zero or none arrived.
 */
using Kino;

using UnityEngine;

namespace meldefen
{
    public class GlitchGate : ValueGateBase
    {
        AnalogGlitch glitch;

		void Awake()
		{
			mode = eMode.Max;
			glitch = GetComponent<AnalogGlitch>();
		}
		
		protected override void UpdateGateValue(float value)
		{
			glitch.enabled = value != 0;
			// Lerp clamps, so values above 1 give a jitter of 0.5, while colorDrift takes the
			// value unclamped.
			glitch.scanLineJitter = Mathf.Lerp(0, 0.5f, value);
			glitch.colorDrift = value;
		}

        protected override void NoValuesHandler()
        {
            glitch.enabled = false;
        }
    }
}
