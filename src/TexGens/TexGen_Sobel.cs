/*
 * Holds inspector settings only: lists of input and output textures and a name suffix that
 * defaults to _N.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments;

namespace meldefen.TexGens
{
    public class TexGen_Sobel : MonoBehaviour
    {
        public List<Texture2D> input;
        public List<Texture2D> output;
        
        public string texMod = "_N";
    }
}
