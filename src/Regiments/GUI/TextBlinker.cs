/*
 * Blinks a TextMeshPro text by ping-ponging between two colours. StartBlinking creates a
 * ColorAnimator, and Update copies its current colour to the text every frame until StopBlinking
 * or destroy releases it.
 */
using UnityEngine;
using TMPro;

namespace meldefen.Regiments.GUI
{
    public class TextBlinker : MonoBehaviour
    {
        // Fields
        public TextMeshProUGUI text;
        [UnityEngine.Space(5)]
        public Color from;
        [UnityEngine.Space(5)]
        public Color to;
        private ColorAnimator colorAnim;

        // Event Methods
        private void Reset()
        {
            if (text == null)
                text = GetComponent<TextMeshProUGUI>();
        }

        private void OnDestroy()
        {
            Dispose();
        }

        private void Update()
        {
            if (colorAnim != null)
            {
                // After stopping, the text keeps whatever colour it was last given.
                text.color = colorAnim.currentColor;
            }
        }

        // Public Methods
        public void StartBlinking(float period)
        {
            // Stopping first releases any running animator, so repeated starts never leave two of
            // them alive.
            StopBlinking();
            colorAnim = new ColorAnimator(from, to, period, ColorAnimator.eMode.PingPong, false);
        }

        public void StopBlinking()
        {
            Dispose();
        }

        // Internal Methods
        private void Dispose()
        {
            if (colorAnim != null)
            {
                // colAnim is set to null here, so after StopBlinking, Update no longer reads the
                // stopped animator's colour.
                colorAnim.OnDestroy();
                colorAnim = null;
            }
        }
    }
}
