/*
 * Fades a TextMeshPro text in from fully transparent to its authored colour over fadeInTime
 * seconds of scaled time.
 */
using UnityEngine;
using TMPro;

namespace meldefen.Regiments.GUI
{
    public class TextFadeIn : MonoBehaviour
    {
        // Fields
        public float fadeInTime = 10f;

        private float time;
        private Color targetColor;
        private TextMeshProUGUI text;
      
        // Event Methods
        private void Start()
        {
            text = GetComponent<TextMeshProUGUI>();
            targetColor = text.color;
        }

        private void Update()
        {
            if (time < fadeInTime)
            {
                // Example: with fadeInTime 10, at time 5 the colour is a 0.5 blend from clear
                // toward targetColor.
                text.color = Color.Lerp(Color.clear, targetColor, time / fadeInTime);
                time += Time.deltaTime;
            }
        }
    }
}
