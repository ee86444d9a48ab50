/*
 * Fades a required TrailRenderer, exposed read-only as trailR, by scaling its colour alphas with
 * fadeT each frame before advancing fadeT. RecacheColor stores the fully visible colours in Awake.
 * Gradients with more than two alpha keys are scaled key by key; otherwise the start and end
 * colours are. Colour changes made elsewhere are overwritten unless RecacheColor is called again.
 */
using System.Linq;
using UnityEngine;

namespace meldefen.Fadeables
{
    [RequireComponent(typeof(TrailRenderer))]
    public class TrailFader : FaderBase
    {
        public TrailRenderer trailR { get; protected set; }

        private bool isGradient;

        private Color startColor;
        private Color endColor;

        private Gradient gradient;
        private GradientAlphaKey[] origKeys;
        private GradientAlphaKey[] modKeys;

        public void Awake()
        {
            trailR = GetComponent<TrailRenderer>();
            RecacheColor();
        }

        public void RecacheColor()
        {
            // Two or fewer alpha keys means only the start and end colours are faded.
            isGradient = trailR.colorGradient.alphaKeys.Length > 2;

            if (isGradient)
            {
                gradient = trailR.colorGradient;
                origKeys = gradient.alphaKeys;
                // origKeys holds the unfaded alphas and modKeys is the copy written to the
                // gradient every frame.
                modKeys = origKeys.ToArray();
                gradient.alphaKeys = modKeys;
            }
            else
            {
                startColor = trailR.startColor;
                endColor = trailR.endColor;
            }
        }

        void Update()
        {
            if (isGradient)
            {
                for (int ii = 0; ii < origKeys.Length; ii++)
                {
                    // For example, an original alpha of 0.6 at fadeT 0.25 becomes 0.15.
                    modKeys[ii].alpha = Mathf.Lerp(0, origKeys[ii].alpha, fadeT);
                }

                gradient.alphaKeys = modKeys;
                // The gradient must be assigned back for the trail to use the new alphas.
                trailR.colorGradient = gradient;
            }
            else
            {
                float aStart = Mathf.Lerp(0f, startColor.a, fadeT);
                float aEnd = Mathf.Lerp(0f, endColor.a, fadeT);

                trailR.startColor = startColor._SwitchAlpha(aStart);
                trailR.endColor = endColor._SwitchAlpha(aEnd);
            }

            // Advancing after applying means the trail shows the previous frame's value.
            UpdateT();
        }
    }
}
