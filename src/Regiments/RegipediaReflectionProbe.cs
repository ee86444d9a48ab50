/*
 * Puts the reflection probe in custom mode with the assigned texture at start. While debug actions
 * are allowed outside a scene, B reapplies that texture and N toggles the intensity.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    public class RegipediaReflectionProbe : MonoBehaviour
    {
        public Texture texture;

        public ReflectionProbe reflProbe;

        void Start()
        {
            reflProbe.mode = UnityEngine.Rendering.ReflectionProbeMode.Custom;
            reflProbe.customBakedTexture = texture;
        }

        void Update()
        {
            if (GLOBALOVERRIDES.AreDebugActionsAllowed && !GameQueries.isInScene)
            {
                if (Input.GetKeyDown(KeyCode.B))
                {
                    reflProbe.mode = UnityEngine.Rendering.ReflectionProbeMode.Custom;
                    reflProbe.customBakedTexture = texture;
                }
                if (Input.GetKeyDown(KeyCode.N))
                {
                    // Toggle: an intensity below 0.5 becomes 1 and anything else becomes 0.
                    reflProbe.intensity = reflProbe.intensity < 0.5 ? 1 : 0;
                }
            }
        }
    }
}
