using UnityEngine;

namespace meldefen.Regiments
{
    //used for fake lighting of worlgui when it is inside a dark area
    public class LightIntensityToShader : MonoBehaviour
    {
        public Light sunLight;

        private void Start()
        {
            // Pushes the values once at start so shaders have them before the first frame's
            // Update.
            Update();
        }

        private void Update()
        {
            // Global shader values are shared by every material, so only one instance of this
            // component should drive them.
            Shader.SetGlobalColor("_SUN_COLOR", sunLight.color);
            Shader.SetGlobalFloat("_SUN_INTENSITY", sunLight.intensity);
            Shader.SetGlobalFloat("_AMBIENT_INTENSITY", RenderSettings.ambientIntensity);
        }
    }
}
