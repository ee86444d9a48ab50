/*
 * Copies the gated value into the intensity of the Light on the same GameObject; in frames with no
 * values, the intensity stays as it was.
 */
using UnityEngine;

namespace meldefen
{
    public class LightIntensityGate : ValueGateBase
    {
		public Light light { get; protected set; }
		
		void Awake()
		{
			light = GetComponent<Light>();
		}

		protected override void UpdateGateValue(float value)
		{
			light.intensity = value;
		}

        protected override void NoValuesHandler()
        {
        }
    }
}
