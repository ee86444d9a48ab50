/*
 * Floats a localized message upward while fading it out, rising height units over time seconds of
 * unscaled time. isDone becomes true once that time has passed.
 */
using meldefen.Localization;
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class FloatingMessage : WorldUIModuleBase
    {
        public float height = 10;
        public float time = 2;
        public TextMeshProUGUI text;
        public L10NTextReplacer locTR;

        private float elapsedTime = 0;
        public bool isDone => elapsedTime >= time;

        void OnEnable()
        {
            elapsedTime = 0;
        }

        void Update()
        {
            var v = height / time;
            elapsedTime += Time.unscaledDeltaTime;

            transform.position = transform.position + (Vector3.up * v * Time.unscaledDeltaTime);

            // Both colours are built from the current colour each frame, and Color.Lerp clamps t
            // at 1, so from the moment elapsedTime reaches time the colour stays at the second
            // one.
            text.color = Color.Lerp(text.color._SwitchAlpha(0.8f), text.color._SwitchAlpha(0), elapsedTime / time);
                
        }

        public void SetMessage(string locID, Color color, float fontSize = 8, float longevity01 = 1)
        {
            // longevity01 scales distance and duration together, which keeps the speed at 5 units
            // per second: 0.5 gives 5 units over 1 second.
            height = 10 * longevity01;
            time = 2 * longevity01;

            locTR.SetID(locID);
            text.color = color;
            text.fontSize = fontSize;
        }

    }
}
