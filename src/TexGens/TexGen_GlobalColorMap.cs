/*
 * Holds inspector settings only, grouped by Header into input, output and debug sections; no
 * behavior is defined here.
 */
using UnityEngine;
using UnityEngine.Rendering;
using meldefen.Regiments;

namespace meldefen.TexGens
{
    public class TexGen_GlobalColorMap : MonoBehaviour
    {
        [Header("Input")]
        public Shader replacementShader;
        public string replacementTag = "RenderType";
        public LayerMask layerMask;

        [Header("Output")]
        public Texture2D output;

        public int resolution = 4096;
        public string colorMapName = "GlobalColor";

        [Header("Debug")]
        public bool leaveCameraForDebug;
    }
}
