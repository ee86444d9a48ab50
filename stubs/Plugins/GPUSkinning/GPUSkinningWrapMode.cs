// Stand-in for GPUSkinning's wrap mode of a clip.
public enum GPUSkinningWrapMode
{
    Once,
    Loop
}
