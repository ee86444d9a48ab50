/*
 * Fades a required UILineRenderer by giving it the cached colour with its alpha scaled by fadeT.
 * This is applied each frame before fadeT advances.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace meldefen.Fadeables
{
    [RequireComponent(typeof(UILineRenderer))]
    public class UILineFader : FaderBase
    {
        private UILineRenderer lineR;

        private Color color;

        public void Awake()
        {
            lineR = GetComponent<UILineRenderer>();
            RecacheColor();
            // The line is cleared after caching, so it stays invisible until the first Update. A
            // later RecacheColor call caches the colour as it is currently faded.
            lineR.color = Color.clear;
        }

        public void RecacheColor()
        {
            color = lineR.color;
        }

        void Update()
        {
            float ac = Mathf.Lerp(0f, color.a, fadeT);

            lineR.color = color._SwitchAlpha(ac);

            UpdateT();
        }
    }
}
