// Stand-in for UnityEngine.Light, ReflectionProbe, WindZone and RenderSettings: keep their
// settings; nothing is lit or rendered.
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>
    /// Only the probe's render call does more than store a setting.
    /// </summary>
    public enum LightType { Spot, Directional, Point }
    public enum LightShadows { None, Hard, Soft }
    public enum WindZoneMode { Directional }

    public partial class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float intensity = 1f, range = 10f, shadowStrength = 1f;
        public Color color = Color.white;
        public LightShadows shadows;
        public int cullingMask = -1;
    }

    public partial class ReflectionProbe : Behaviour
    {
        int m_renderId;
        public ReflectionProbeMode mode;
        public ReflectionProbeRefreshMode refreshMode;
        public ReflectionProbeTimeSlicingMode timeSlicingMode;
        public float intensity = 1f;
        public Texture customBakedTexture;
        public Vector3 size = new Vector3(10f, 10f, 10f);
        public bool hdr = true;
        public int resolution = 128;
        /// <summary>
        /// Returns a new id on each call without rendering anything, whereas Unity starts a real
        /// probe render and returns its id.
        /// </summary>
        public int RenderProbe() => ++m_renderId;
    }

    public partial class WindZone : Component
    {
        public WindZoneMode mode;
        public float windMain = 1f, windTurbulence = 1f, windPulseMagnitude = 0.5f, windPulseFrequency = 0.01f;
    }

    public static partial class RenderSettings
    {
        public static Material skybox { get; set; }
        public static AmbientMode ambientMode { get; set; }
        public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
        public static Color ambientLight { get => ambientSkyColor; set => ambientSkyColor = value; }
        public static float ambientIntensity { get; set; } = 1f;
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
    public enum IndexFormat { UInt16, UInt32 }
    public enum AmbientMode { Skybox = 0, Flat = 3 }
    public enum CompareFunction { LessEqual = 4, Always = 8 }
    public enum ReflectionProbeMode { Realtime = 1, Custom }
    public enum ReflectionProbeRefreshMode { ViaScripting = 2 }
    public enum ReflectionProbeTimeSlicingMode { NoTimeSlicing = 2 }
}
