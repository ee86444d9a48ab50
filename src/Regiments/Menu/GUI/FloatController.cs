/*
 * Runs a float option row made of a slider and a value label. Init sets the range, whole-number
 * mode, start value and label text, then hooks slider changes to a handler that snaps the value to
 * roundingStep and raises onValueChanged. SetValue moves the slider without notifying, and
 * SetInteractable dims the row.
 */
using meldefen.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI
{
    public class FloatController : OptionElementBase
    {
        [HideInInspector]
        public UnityEvent onValueChanged;

        public float roundingStep = 0.1f;


        [SerializeField]
        private Slider slider;
        [SerializeField]
        private TextMeshProUGUI valueText;
        [SerializeField]
        private Image fillImg;
        [SerializeField]
        private Image bkgImg;

        private Color valueColor;
        private Color fillColor;
        private Color bkgColor;



        public void Init(string locIdentifier, float minVal, float maxVal, float initVal, bool useWholeNumbers = false, float roundingStep = 0.1f)
        {
            locTR.SetID(locIdentifier);

            this.roundingStep = roundingStep;
            
            slider.minValue = minVal;
            slider.maxValue = maxVal;
            slider.wholeNumbers = useWholeNumbers;
            slider.value = initVal;

            valueText.text = initVal.ToString("0.0");

            // Base colours are captured once here, so SetInteractable always scales from them; two
            // calls with false still give half brightness, not a quarter.
            valueColor = valueText.color;
            fillColor = fillImg.color;
            bkgColor = bkgImg.color;

            slider.onValueChanged.AddListener(ValueChangeHandler);
        }



        private void ValueChangeHandler(float value)
        {
            // Setting slider.value raises the slider's onValueChanged again when the snapped value
            // differs, so this handler re-enters once with the already snapped value.
            slider.value = value.SnapTo(roundingStep, FloatExtensions.eSnapType.Round);

            valueText.text = value.ToString("0.0");

            onValueChanged?.Invoke();
        }



        public float GetValue()
        {
            return slider.value;
        }


        public void SetValue(float value)
        {
            // Clamped to the slider range and applied without notifying, so neither snapping nor
            // onValueChanged runs here.
            slider.SetValueWithoutNotify(Mathf.Clamp(value, slider.minValue, slider.maxValue));
            valueText.text = value.ToString("0.0");
        }

        public void SetInteractable(bool state)
        {
            slider.interactable = state;
            // Color times a float scales all four channels, so a disabled row also gets half
            // alpha.
            valueText.color = valueColor * (state ? 1f : 0.5f);
            fillImg.color = fillColor * (state ? 1f : 0.5f);
            bkgImg.color = bkgColor * (state ? 1f : 0.5f);
            
            locTR.text.color = state ? Color.white : (Color.white / 2f);
        }
    }
}
