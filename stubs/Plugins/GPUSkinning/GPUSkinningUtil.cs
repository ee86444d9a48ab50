// Stand-in for GPUSkinning's editor helpers: marking scenes dirty means nothing outside the editor.
public static partial class GPUSkinningUtil
{
    public static void MarkAllScenesDirty()
    {
    }
}
