/*
 * Holds inspector settings only: input and output textures and a cutoff, with no behavior here.
 */
using UnityEngine;
using meldefen.Regiments;

namespace meldefen.TexGens
{
    public class TexGen_Discretizer : MonoBehaviour
    {
        public Texture2D input;
        public Texture2D output;
        public float cutoffValue = 0.5f;
    }
}
