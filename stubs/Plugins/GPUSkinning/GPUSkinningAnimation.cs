// Stand-in for GPUSkinning's baked animation asset: its bones, clips and the size of the texture
// the frames are baked into.
using UnityEngine;

public partial class GPUSkinningAnimation : ScriptableObject
{
    public GPUSkinningBone[] bones;
    public GPUSkinningClip[] clips;
    public int textureWidth;
    public int textureHeight;
}
