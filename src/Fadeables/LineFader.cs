/*
 * Fades a required LineRenderer by scaling its colour alphas with fadeT every frame and then
 * advancing fadeT. RecacheColor, called in Awake, stores the colours used as the fully visible
 * state. With more than two alpha keys each gradient key is scaled; otherwise only the start and
 * end colours are. Colours set on the line from elsewhere are overwritten unless RecacheColor is
 * called again.
 */
using System.Linq;
using UnityEngine;

namespace meldefen.Fadeables
{
    [RequireComponent(typeof(LineRenderer))]
    public class LineFader : FaderBase
    {
        private LineRenderer lineR;

        private bool isGradient;

        private Color startColor;
        private Color endColor;

        private Gradient gradient;
        private GradientAlphaKey[] origKeys;
        private GradientAlphaKey[] modKeys;

        public void Awake()
        {
            lineR = GetComponent<LineRenderer>();
            RecacheColor();
        }

        public void RecacheColor()
        {
            // A gradient with two or fewer alpha keys is handled through startColor and endColor
            // instead.
            isGradient = lineR.colorGradient.alphaKeys.Length > 2;

            if (isGradient)
            {
                gradient = lineR.colorGradient;
                origKeys = gradient.alphaKeys;
                // origKeys keeps the original alphas as the lerp source. modKeys is a separate
                // array rewritten every frame.
                modKeys = origKeys.ToArray();
                gradient.alphaKeys = modKeys;
            }
            else
            {
                startColor = lineR.startColor;
                endColor = lineR.endColor;
            }
        }

        void Update()
        {
            if (isGradient)
            {
                for (int ii = 0; ii < origKeys.Length; ii++)
                {
                    // For example, a key alpha of 0.8 at fadeT 0.5 becomes 0.4.
                    modKeys[ii].alpha = Mathf.Lerp(0, origKeys[ii].alpha, fadeT);
                }

                gradient.alphaKeys = modKeys;
                // Assigning the gradient back is what makes the renderer use the new alphas.
                lineR.colorGradient = gradient;
            }
            else
            {
                float aStart = Mathf.Lerp(0f, startColor.a, fadeT);
                float aEnd = Mathf.Lerp(0f, endColor.a, fadeT);
                
                lineR.startColor = startColor._SwitchAlpha(aStart);
                lineR.endColor = endColor._SwitchAlpha(aEnd);
            }

            // UpdateT runs after the colours are applied, so the line shows last frame's fade
            // value.
            UpdateT();
        }
    }
}
