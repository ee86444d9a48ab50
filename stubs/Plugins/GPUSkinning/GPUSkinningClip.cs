// Stand-in for GPUSkinning's clip: a baked animation with its frames, length, rate and wrap mode.
using System;

[Serializable]
public partial class GPUSkinningClip
{
    public string name;
    public int hash;
    public float length;
    public int fps;
    public GPUSkinningWrapMode wrapMode;
    public GPUSkinningFrame[] frames;
    public int pixelSegmentation;
}
