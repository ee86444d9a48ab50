/*
 * Debug control that raises or lowers the intensity of every listed light by 0.1 on the '=' and
 * '-' keys, only while debug actions are allowed and GameQueries.isInScene is false.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace meldefen.Regiments
{
    public class RegipediaDebugLights : MonoBehaviour
    {
        public List<Light> lights;
        public List<float> intensities;

        private void GrabIntensities()
        {
            // Snapshots each light's current intensity into intensities, in the same order as
            // lights.
            intensities = lights.Select(l => l.intensity).ToList();
        }

        void Update()
        {
            if (GLOBALOVERRIDES.AreDebugActionsAllowed && !GameQueries.isInScene)
            {
                if (Input.GetKeyDown(KeyCode.Equals))
                {
                    for (int i = 0; i < lights.Count; i++)
                    {
                        lights[i].intensity += 0.1f;
                    }
                }

                if (Input.GetKeyDown(KeyCode.Minus))
                {
                    for (int i = 0; i < lights.Count; i++)
                    {
                        lights[i].intensity -= 0.1f;
                    }
                }
            }
        }
    }
}
