/*
 * Keeps a post-process volume's colour grading in step with the video settings. It subscribes to
 * the settings-changed event for its lifetime and, on each change, maps the brightness and
 * contrast multipliers onto post exposure and contrast.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace meldefen.Regiments.Settings
{
    public class RegipediaVideoSettingsUpdater : MonoBehaviour
    {
        public PostProcessVolume ppv;

        private void Awake()
        {
            // Awake subscribes and OnDestroy unsubscribes, so no handler outlives this object.
            SettingsManager.active.VideoTabValuesChanged += SettingsChangedHandler;
        }

        private void OnDestroy()
        {
            SettingsManager.active.VideoTabValuesChanged -= SettingsChangedHandler;
        }

        private void SettingsChangedHandler()
        {
            VideoSettings vs = SettingsManager.active.videoSettings;
            SetBrightnessContrast(ppv.profile.GetSetting<ColorGrading>(), vs.BrightnessMult, vs.ContrastMult);
        }

        /// <summary>
        /// A multiplier of 1 gives the defaults: exposure 0.1 and contrast 6. For example,
        /// brightness 1.2 gives 0.3 exposure, and contrast 0.9 gives -1 + 6 = 5.
        /// </summary>
        private void SetBrightnessContrast(ColorGrading colorGrading, float brightnessMult, float contrastMult)
        {
            float brightnessAdj = brightnessMult - 1f;
            float contrastAdj = contrastMult - 1f;
            const float EXPOSURE_ADJ = 0.1f;
            const float CONTRAST_ADJ = 10f;
            float desiredExposure = brightnessAdj + EXPOSURE_ADJ;
            float desiredContrast = contrastAdj * CONTRAST_ADJ + 6f;
            colorGrading.postExposure.overrideState = true;
            colorGrading.postExposure.value = desiredExposure;
            colorGrading.contrast.overrideState = true;
            colorGrading.contrast.value = desiredContrast;
        }
    }
}
