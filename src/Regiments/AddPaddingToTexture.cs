/*
 * Inspector data only: a list of source textures, a debug result texture and a padding amount.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments
{

    public class AddPaddingToTexture : MonoBehaviour
    {
        public List<Texture2D> sprites;

        public Texture2D debugResult;


        public int padding = 4;
    }
}
