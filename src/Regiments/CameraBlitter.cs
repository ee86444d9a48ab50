/*
 * After each render, copies this camera's frame through blitMat into a screen-sized ARGB32
 * RenderTexture published as a global shader texture under texNameInShader. It can also draw that
 * texture on screen for debugging.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    [RequireComponent(typeof(Camera))]
    public class CameraBlitter : MonoBehaviour
    {
        protected Camera cam;

        public Material blitMat;
        public RenderTexture rt;
        public string texNameInShader = "_SOME_TEXTURE";

        public bool debugDraw = true;

        void Start()
        {
            cam = GetComponent<Camera>();

            // The size is taken once at Start with no depth buffer, so later resolution changes
            // are not followed.
            rt = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
            rt.Create();

            // The global binding lets any shader sample rt by that name.
            Shader.SetGlobalTexture(texNameInShader, rt);
        }

        void OnPostRender()
        {
            Graphics.Blit(cam.activeTexture, rt, blitMat);
        }

        protected virtual void OnGUI()
        {
            if (!debugDraw)
                return;

            int cx = Screen.width / 2;
            int cy = Screen.height / 2;

            int size = 512;
            // Draws a 1024×512 rect whose top-left corner is 256 px left of and above the screen
            // center.
            UnityEngine.GUI.DrawTexture(new Rect(cx - size / 2, cy - size / 2, size * 2, size), rt, ScaleMode.StretchToFill, false);
        }
    }
}
