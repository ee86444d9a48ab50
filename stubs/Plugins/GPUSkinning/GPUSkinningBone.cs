// Stand-in for GPUSkinning's bone: name, id, whether a joint object is exposed for it, and its
// inverse bind pose.
using System;
using UnityEngine;

[Serializable]
public partial class GPUSkinningBone
{
    public string name;
    public string guid;
    public bool isExposed;
    public Matrix4x4 bindpose = Matrix4x4.identity;

    public Matrix4x4 BindposeInv => bindpose.inverse;
}
