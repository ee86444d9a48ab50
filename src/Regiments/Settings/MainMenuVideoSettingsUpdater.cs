/*
 * Reacts to video-setting changes in the main menu by passing the brightness and contrast
 * multipliers, with the ColorGrading of the assigned volume, to SetBrightnessContrast. It
 * subscribes in Awake and unsubscribes in OnDestroy. Unlike the in-scene updater, it does not run
 * the handler at startup, so nothing is applied until the first change.
 */
using Kino;
using meldefen.Regiments.Cameras;
using HorizonBasedAmbientOcclusion;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace meldefen.Regiments.Settings
{
    public class MainMenuVideoSettingsUpdater : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned, since the handler reads its profile on every change.
        /// </summary>
        public PostProcessVolume ppv;

        private void Awake()
        {
            // Requires SettingsManager.active to exist before this Awake runs.
            SettingsManager.active.VideoTabValuesChanged += SettingsChangedHandler;
        }

        private void OnDestroy()
        {
            SettingsManager.active.VideoTabValuesChanged -= SettingsChangedHandler;
        }

        /// <summary>
        /// Called when video settings changed
        /// </summary>
        private void SettingsChangedHandler()
        {
            var videoSettings = SettingsManager.active.videoSettings;
            SetBrightnessContrast(ppv.profile.GetSetting<ColorGrading>(), videoSettings.BrightnessMult, videoSettings.ContrastMult);
        }

        private void SetBrightnessContrast(ColorGrading colorGrading, float brightnessMult, float contrastMult)
        {
        }
    }
}
