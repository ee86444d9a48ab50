// Stand-in for GPUSkinning's frame: one matrix per bone.
using System;
using UnityEngine;

[Serializable]
public partial class GPUSkinningFrame
{
    public Matrix4x4[] matrices;
}
