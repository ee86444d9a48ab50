/*
 * Pushes the video settings into the scene's post-processing stack and camera effects. On scene
 * setup it subscribes to VideoTabValuesChanged and caches the post-process layer, the main and
 * colour-correction volumes, the HBAO and CTAA components on the main camera, and Kino bloom. It
 * also caches the enabled toggles of several effects, then runs the handler once so current values
 * apply immediately. Each change reapplies anti-aliasing, post-process quality, brightness and
 * contrast, effect toggles and bloom, in that order. The handler is unsubscribed on destroy.
 */
using Kino;
using System;
using meldefen.Regiments.Cameras;
using HorizonBasedAmbientOcclusion;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace meldefen.Regiments.Settings
{
    public class CameraVideoSettingsUpdater : SceneBehaviour
    {
        PostProcessLayer ppl;
        PostProcessVolume ppv;
        PostProcessVolume ppv_cc;

        HBAO hbao;
        Kino.Bloom kinoBloom;

        /// <summary>
        /// Each BoolParameter is an effect's enabled toggle in the main volume's profile, so
        /// writing its value switches that effect.
        /// </summary>
        BoolParameter dof;
        BoolParameter chromeAbb;

        CTAA_PC ctaa;

        BoolParameter motionBlur;
        BoolParameter ssReflections;
        
        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            SettingsManager.active.VideoTabValuesChanged += SettingsChangedHandler;

            ppl = GetComponentInChildren<PostProcessLayer>();
            ppv = PPVolumeManager.active.postProcessVolume;
            ppv_cc = PPVolumeManager.active.colorCorrectionVolume;

            hbao = CameraMarkerManager.GetCamera(eCameraMarkers.Main, false).gameObject.GetComponentInChildren<HBAO>();
            kinoBloom = GetComponentInChildren<Kino.Bloom>();

            dof = ppv.profile.GetSetting<DepthOfField>().enabled;
            // Sets overrideState so the volume's value is used instead of the profile default.
            dof.overrideState = true;
            
            chromeAbb = ppv.profile.GetSetting<ChromaticAberration>().enabled;
            chromeAbb.overrideState = true;

            motionBlur = ppv.profile.GetSetting<MotionBlur>().enabled;
            ssReflections = ppv.profile.GetSetting<ScreenSpaceReflections>().enabled;

            ctaa = CameraMarkerManager.GetCamera(eCameraMarkers.Main, false).gameObject.GetComponentInChildren<CTAA_PC>();
            
            // The event only fires on later changes, so the settings are applied once here.
            SettingsChangedHandler();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SettingsManager.active.VideoTabValuesChanged -= SettingsChangedHandler;
        }
        
        /// <summary>
        /// Called when video settings changed
        /// </summary>
        private void SettingsChangedHandler()
        {
            var videoSettings = SettingsManager.active.videoSettings;

            SetAntiAliasing(ppl, videoSettings.AAQuality);
            SetPostProcessing(ppv, videoSettings.PPQuality);
            // Uses the separate colour-correction volume, not ppv.
            SetBrightnessContrast(ppv_cc.profile.GetSetting<ColorGrading>(), videoSettings.BrightnessMult,
                videoSettings.ContrastMult);

            chromeAbb.value = videoSettings.ChromeAbb;
            motionBlur.value = videoSettings.MotionBlur;

            // A value of 0 gives intensity 0.25 and 1 gives 0.15; 2 disables bloom. This runs
            // after SetPostProcessing, so its choice replaces the bloom disable made there under
            // ULTRA_LOW_DEF. Other values leave bloom unchanged.
            switch (videoSettings.Bloom)
            {
                case 0:
                    kinoBloom.enabled = true;
                    kinoBloom.intensity = 0.25f;
                    break;
                case 1:
                    kinoBloom.enabled = true;
                    kinoBloom.intensity = 0.15f;
                    break;
                case 2:
                    kinoBloom.enabled = false;
                    break;
            }
        }

        private void SetAntiAliasing(PostProcessLayer ppl, int aaq)
        {
            // Reset each pass because only the CTAA branch of SetTAA sets it back to 1.
            Shader.SetGlobalFloat("_TAA_Compensation", 0f);
            
            // ULTRA_LOW_DEF takes precedence over FORCE_TAA and the chosen quality. Both early
            // returns skip the SMAA/FXAA tuning at the end.
            if (RENDERINGOVERRIDES.ULTRA_LOW_DEF)
            {
                // Like the other branches, this writes ctaa only when CTAA_PC is on the main
                // camera.
                if (ctaa != null) ctaa.CTAA_Enabled = false;
                ppl.antialiasingMode = PostProcessLayer.Antialiasing.None;
                return;
            }

            if (RENDERINGOVERRIDES.FORCE_TAA)
            {
                SetTAA();
                return;
            }

            // Values outside 0–3 leave the layer's mode as it was.
            switch (aaq)
            {
                case 0: //High
                    SetTAA();
                    break;
                case 1: //Medium
                    ppl.antialiasingMode = PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing;
                    if (ctaa != null) ctaa.CTAA_Enabled = false;
                    break;
                case 2: //Low
                    ppl.antialiasingMode = PostProcessLayer.Antialiasing.FastApproximateAntialiasing;
                    if (ctaa != null) ctaa.CTAA_Enabled = false;
                    break;
                case 3: //Off
                    ppl.antialiasingMode = PostProcessLayer.Antialiasing.None;
                    if (ctaa != null) ctaa.CTAA_Enabled = false;
                    break;
            }

            // Reached for every quality level, so SMAA and FXAA are always preconfigured for
            // whichever is active.
            ppl.subpixelMorphologicalAntialiasing.quality =
                SubpixelMorphologicalAntialiasing.Quality.High;
            ppl.fastApproximateAntialiasing.fastMode = false;
        }

        /// <summary>
        /// Prefers CTAA on the main camera and turns the layer's AA off so that two temporal passes
        /// are not stacked. Without CTAA, it falls back to the layer's built-in TAA with fixed
        /// tuning.
        /// </summary>
        private void SetTAA()
        {
            if (ctaa != null)
            {
                ctaa.CTAA_Enabled = true;
                ppl.antialiasingMode = PostProcessLayer.Antialiasing.None;
                Shader.SetGlobalFloat("_TAA_Compensation", 1f);
            }
            else
            {
                ppl.antialiasingMode = PostProcessLayer.Antialiasing.TemporalAntialiasing;
                ppl.temporalAntialiasing.jitterSpread = 0.75f;
                ppl.temporalAntialiasing.stationaryBlending = 0.95f;
                ppl.temporalAntialiasing.motionBlending = 0.65f;
                ppl.temporalAntialiasing.sharpness = 1f;
            }
        }

        private void SetPostProcessing(PostProcessVolume ppv, int ppq)
        {
            // Under ULTRA_LOW_DEF, HBAO stays enabled while AA, bloom and depth of field are
            // turned off. Screen-space reflections are left untouched.
            if (RENDERINGOVERRIDES.ULTRA_LOW_DEF)
            {
                hbao.enabled = true;
                ppl.antialiasingMode = PostProcessLayer.Antialiasing.None;
                kinoBloom.enabled = false;
                dof.value = false;
                return;
            }

            switch (ppq)
            {
    
                //High Settings - HBAO High, DOF off, SSR On
                case 0:
                    hbao.enabled = true;
                    hbao.SetQuality(HBAO.Quality.High);
                    hbao.SetResolution(HBAO.Resolution.Half);
                    dof.value = false;
                    ssReflections.value = true;
                    break;

                //Mid Settings - HBAO Mid, DOF off, SSR Off
                case 1:
                    hbao.enabled = true;
                    hbao.SetQuality(HBAO.Quality.Medium);
                    hbao.SetResolution(HBAO.Resolution.Half);
                    dof.value = false;
                    ssReflections.value = false;
                    break;

                //Low Settings - HBAO off, DOF off, SSR off
                case 2:
                    hbao.enabled = false;
                    dof.value = false;
                    ssReflections.value = false;
                    break;
                // The exception escapes SettingsChangedHandler, so the brightness, toggle and
                // bloom steps after it do not run.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Converts the multipliers to grading values. A multiplier of 1 gives brightness 0.2 × 60
        /// + 7 = 19 and contrast 0.1 × 60 − 2 = 4. A brightness multiplier of 1.5 gives 0.7 × 60 +
        /// 7 = 49.
        /// </summary>
        private void SetBrightnessContrast(ColorGrading colorGrading, float brightnessMult, float contrastMult)
        {
            var brightness = brightnessMult - 1 + 0.2f;
            var contrast = contrastMult - 1 + 0.1f;

            var realBrightness = brightness * 60 + 7;
            var realContrast = contrast * 60 - 2;

            // Forces the override so these values replace the profile's own.
            colorGrading.brightness.overrideState = true;
            colorGrading.brightness.value = realBrightness;
            
            colorGrading.contrast.overrideState = true;
            colorGrading.contrast.value = realContrast;
        }
    }
}
