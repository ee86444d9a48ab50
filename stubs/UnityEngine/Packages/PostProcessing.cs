// Stand-in for UnityEngine.Rendering.PostProcessing (Unity's post-processing stack): volumes,
// profiles, effect settings and the layer keep their values; no effect is rendered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public class ParameterOverride<T>
    {
        public bool overrideState;
        public T value;
    }

    [Serializable] public sealed class BoolParameter : ParameterOverride<bool> { }
    [Serializable] public sealed class FloatParameter : ParameterOverride<float> { }

    public partial class PostProcessEffectSettings : ScriptableObject
    {
        public BoolParameter enabled = new BoolParameter { value = false };
    }

    public sealed partial class ColorGrading : PostProcessEffectSettings
    {
        public FloatParameter postExposure = new FloatParameter(), brightness = new FloatParameter(), contrast = new FloatParameter();
    }
    public sealed partial class DepthOfField : PostProcessEffectSettings { }
    public sealed partial class ChromaticAberration : PostProcessEffectSettings { }
    public sealed partial class MotionBlur : PostProcessEffectSettings { }
    public sealed partial class ScreenSpaceReflections : PostProcessEffectSettings { }

    public sealed partial class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public T AddSettings<T>() where T : PostProcessEffectSettings
        {
            // The new effect keeps enabled false here, where the stack's AddSettings turns it on
            // and throws if the profile already holds that type.
            var s = CreateInstance<T>();
            settings.Add(s);
            return s;
        }
        public T GetSetting<T>() where T : PostProcessEffectSettings => settings.OfType<T>().FirstOrDefault();
    }

    public sealed partial class PostProcessVolume : MonoBehaviour
    {
        PostProcessProfile m_profile;
        public PostProcessProfile sharedProfile;
        /// <summary>
        /// Reading gives sharedProfile itself; the stack makes a per-volume copy, so edits made
        /// here reach the shared asset.
        /// </summary>
        public PostProcessProfile profile { get => m_profile ?? sharedProfile; set => m_profile = value; }
    }

    public sealed partial class SubpixelMorphologicalAntialiasing
    {
        public enum Quality { Low, Medium, High }
        public Quality quality = Quality.High;
    }

    public sealed partial class FastApproximateAntialiasing
    {
        public bool fastMode;
    }

    public sealed partial class TemporalAntialiasing
    {
        public float jitterSpread = 0.75f, sharpness = 0.25f, stationaryBlending = 0.95f, motionBlending = 0.85f;
    }

    public sealed partial class PostProcessLayer : MonoBehaviour
    {
        public enum Antialiasing { None, FastApproximateAntialiasing, SubpixelMorphologicalAntialiasing, TemporalAntialiasing }
        public Antialiasing antialiasingMode;
        public SubpixelMorphologicalAntialiasing subpixelMorphologicalAntialiasing = new SubpixelMorphologicalAntialiasing();
        public FastApproximateAntialiasing fastApproximateAntialiasing = new FastApproximateAntialiasing();
        public TemporalAntialiasing temporalAntialiasing = new TemporalAntialiasing();
    }
}
