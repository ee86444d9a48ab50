/*
 * Holds two input textures and a result texture field, with no behavior.
 */
using UnityEngine;

public class TexGen_MergeRGBnATextures : MonoBehaviour
{
    public Texture2D rgbTexture;
    public Texture2D aTexture;

    public Texture2D debugResult;
}
