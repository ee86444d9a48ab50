/*
 * Loops a pulse on a UI image, growing it across scaleRange while its colour follows a gradient,
 * with one cycle every pingLength seconds. Show restarts the cycle after an optional delay. Hide
 * stops it and either clears the image or leaves the gradient's start colour, and both reset the
 * scale to 1. Timing uses unscaled time, so the pulse is unaffected by Time.timeScale.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
    public class UIPinger_Expand : MonoBehaviour
    {
        [Range(0.5f, 5f)]
        public float pingLength = 2f;
        public FloatRange scaleRange = new FloatRange(1, 1.5f);
        public bool hideImageOnDisable = true;



        private float time;
        private float delay;

        public RectTransform rectTr;
        public Image image;
        public Gradient colorGradient;

        private bool isActive = false;

        void Reset()
        {
            if (rectTr == null)
            {
                rectTr = GetComponent<RectTransform>();
            }

            if (image == null)
            {
                image = GetComponent<Image>();
            }
        }

        void Awake()
        {
            Hide();
        }

        public void Hide()
        {
            time = 0;
            image.color = hideImageOnDisable ? Color.clear : colorGradient.Evaluate(0);
            rectTr.localScale = Vector3.one;
            isActive = false;
        }

        public void Show(float delay = 0)
        {
            time = 0;
            image.color = colorGradient.Evaluate(0);
            rectTr.localScale = Vector3.one;
            isActive = true;
            this.delay = delay;
        }


        void Update()
        {
            if (!isActive)
            {
                return;
            }
            else
            {
                if (delay > 0)
                {
                    // The delay counts down before any animation runs, and until it ends the image
                    // keeps the start colour and the scale of 1 set by Show.
                    delay -= Time.unscaledDeltaTime;
                    return;
                }
            }

            // Mathf.Repeat wraps time back into the 0 to pingLength range: with pingLength 2 and
            // time reaching 2.1, time becomes 0.1 and t becomes 0.05, restarting the pulse.
            time = Mathf.Repeat(time + Time.unscaledDeltaTime, pingLength);
            float t = time / pingLength;
            image.color = colorGradient.Evaluate(t);
            float s = scaleRange.Lerp(t);
            rectTr.localScale = new Vector3(s, s, s);




        }

    }
}
