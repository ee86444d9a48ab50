/*
 * Holds inspector settings only: input and output textures, a resolution, and weights for the
 * input texture and noise.
 */
using UnityEngine;
using meldefen.Regiments;

namespace meldefen.TexGens
{
    public class TexGen_Field : MonoBehaviour
    {
        public Texture2D input;
        public Texture2D output;

        public int resolution = 1024;
        public float inputTexWeigth = 0.3f;
        public float noiseWeigth = 0.7f;
    }
}
