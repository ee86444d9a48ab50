/*
 * Holds inspector settings only: an output texture, a list of octave values, a texture name and a
 * resolution.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments;

namespace meldefen.TexGens
{
    public class TexGen_Noise : MonoBehaviour
    {
        public Texture2D output;
        public List<float> octaves;

        public string texName = "NoiseTexture";
        public int resolution = 1024;
    }
}
