// Stand-in for the HBAO plug-in's ambient-occlusion camera effect: keeps its settings, draws nothing.
using UnityEngine;

namespace HorizonBasedAmbientOcclusion
{
    public partial class HBAO : MonoBehaviour
    {
        public enum Quality { Medium, High }
        public enum Resolution { Half }

        Quality quality = Quality.Medium;
        Resolution resolution = Resolution.Half;
        Color aoColor = Color.black;
        float aoRadius = 0.8f;
        float aoIntensity = 1f;

        public void SetQuality(Quality quality) { this.quality = quality; }
        public void SetResolution(Resolution resolution) { this.resolution = resolution; }
        public void SetAoColor(Color color) { aoColor = color; }
        public void SetAoRadius(float radius) { aoRadius = radius; }
        public void SetAoIntensity(float intensity) { aoIntensity = intensity; }
    }
}
