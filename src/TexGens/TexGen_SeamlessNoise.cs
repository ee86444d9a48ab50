/*
 * Holds inspector settings only for an output texture: its name, resolution, RGB flag and X and Y
 * scales.
 */
using System;
using UnityEngine;
using meldefen.Regiments;

namespace meldefen.TexGens
{
    public class TexGen_SeamlessNoise : MonoBehaviour
    {
        public Texture2D output;

        public string texName = "NoiseTexture";
        public int resolution = 1024;
        public bool rgbNoise = true;
        public float scaleX = 5;
        public float scaleY = 5;
        /// <summary>
        /// Range limits the inspector slider to values from 0 through 1.
        /// </summary>
        [Range(0, 1)]
        public float RandomOffset;
    }
}
