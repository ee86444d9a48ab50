/*
 * Makes this object's camera render into its own RenderTexture, published globally under
 * texNameInShader so shaders can sample what it sees. The texture is sized to the screen divided
 * by downscaleFactor. It is rebuilt on scene setup, on every video settings change, and whenever
 * it reports IsCreated false. Disabling the object unsubscribes and releases it.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    public class RenderTextureToShader : SceneBehaviour
    {
        protected Camera cam;
        RenderTexture rendTex;

        public string texNameInShader = "_ServiceTex";

        public float downscaleFactor = 1f;

        public bool debugDraw;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            cam = GetComponent<Camera>();

            RecreateRT();

            // Paired with the unsubscribe in OnDisable.
            SettingsManager.active.VideoSettingsChanged += RecreateRT;
        }
        private void OnDisable()
        {
            SettingsManager.active.VideoSettingsChanged -= RecreateRT;

            if (rendTex != null)
                rendTex.Release();
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();

            // Rebuilds a texture that has lost its GPU resource.
            if (rendTex != null && !rendTex.IsCreated())
                RecreateRT();
        }

        void RecreateRT()
        {
            // The previous texture is released before it is replaced.
            if (rendTex != null)
                rendTex.Release();

            // For example, 1920×1080 with downscaleFactor 2 gives 960×540; FloorToInt rounds odd
            // sizes down.
            int width = Mathf.FloorToInt(Screen.width / downscaleFactor);
            int height = Mathf.FloorToInt(Screen.height / downscaleFactor);

            WPUtils.ReportRT(width, height, name);

            // The 24-bit depth buffer lets the camera depth-test while rendering into it.
            rendTex = new RenderTexture(width, height, 24);
            rendTex.Create();

            Shader.SetGlobalTexture(texNameInShader, rendTex);

            // With targetTexture set, the camera's output goes into rendTex.
            cam.forceIntoRenderTexture = true;
            cam.targetTexture = rendTex;
        }

        protected virtual void OnGUI()
        {
            if (!debugDraw)
                return;

            int cx = Screen.width / 2;
            int cy = Screen.height / 2;
            
            int size = 512;
            // Draws a 512×512 square whose top-left corner is 256 px left of and above the screen
            // center.
            UnityEngine.GUI.DrawTexture(new Rect(cx - size / 2, cy - size / 2, size, size), rendTex, ScaleMode.StretchToFill, true);
        }
    }
}
