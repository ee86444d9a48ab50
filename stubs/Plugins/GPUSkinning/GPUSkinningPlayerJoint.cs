// Stand-in for GPUSkinning's joint: an object that follows one bone of a GPU-skinned model.
using UnityEngine;

public partial class GPUSkinningPlayerJoint : MonoBehaviour
{
    [SerializeField] int boneIndex;
    [SerializeField] string boneGUID;
    Transform cachedTransform;

    public int BoneIndex => boneIndex;
    public string BoneGUID => boneGUID;
    public Transform Transform => cachedTransform;

    void Awake()
    {
        cachedTransform = transform;
    }

    public void Init(int boneIndex, string boneGUID)
    {
        cachedTransform = transform;
        this.boneIndex = boneIndex;
        this.boneGUID = boneGUID;
    }
}
