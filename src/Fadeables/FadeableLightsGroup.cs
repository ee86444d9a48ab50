/*
 * Scales the intensity of every Light in this object's children between zero and the intensity it
 * had in Awake, using the parent FadeGroup's fadeT.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Fadeables
{
    public class FadeableLightsGroup : DependentFadeableBase
    {
        private List<Light> lights;
        private List<float> origIntensities;

        protected override void Awake()
        {
            base.Awake();

            lights = GetComponentsInChildren<Light>().ToList();
            // Intensities are captured once at matching indexes. Lights added or intensities
            // changed after Awake are ignored and overwritten by Update.
            origIntensities = lights.Select(l => l.intensity).ToList();
        }

        private void Update()
        {
            for (int ii = 0; ii < lights.Count; ii++)
            {
                // For example, an original intensity of 2 at fadeT 0.5 gives 1.
                lights[ii].intensity = Mathf.Lerp(0f, origIntensities[ii], fadeT);
            }
        }
    }
}
