/*
 * Keeps its own copy of a texture and rewrites it in place by rendering it through a material into
 * a temporary render texture, then reading the pixels back.
 */
using UnityEngine;

public class TextureBlitter
{
    public Texture2D tex { get; private set; }   

    public TextureBlitter(Texture2D sourceTex)
    {
        tex = new Texture2D(sourceTex.width, sourceTex.height);
        Graphics.CopyTexture(sourceTex, tex);
    }

    public void BlitOperation(Material blitOpMaterial)
    {
        var scrollTex = RenderTexture.GetTemporary(tex.width, tex.height, 0, RenderTextureFormat.Default);
        Graphics.Blit(tex, scrollTex, blitOpMaterial);
        // ReadPixels copies from the active render texture, which Blit leaves set to scrollTex.
        tex.ReadPixels(new Rect(0, 0, scrollTex.width, scrollTex.height), 0, 0);
        tex.Apply();
        RenderTexture.ReleaseTemporary(scrollTex);
    }
}
