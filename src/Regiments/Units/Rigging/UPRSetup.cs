using meldefen.Regiments.InstancedDrawers;
using UnityEngine;



namespace meldefen.Regiments.Units.Rigging
{
    /// <summary>
    /// One material pass for a baked mesh: which LODs draw it, which submesh, and whether it is the
    /// outline.
    /// </summary>
    public class UPRSetup
    {
        public eUPRLODFlags lodMask;
        public bool isOutline;
        public Material mat;
        public int subMeshID;
        public bool doMotionPass;

        public UPRSetup(eUPRLODFlags lodMask, Material mat, bool isOutline, int subMeshID = 0,
            bool doMotionPass = false)
        {
            this.lodMask = lodMask;
            this.mat = mat;
            this.isOutline = isOutline;
            this.subMeshID = subMeshID;
            this.doMotionPass = doMotionPass;
        }

        public UnitDrawPermissions GetDrawPermissions()
        {
            // A setup draws either the normal pass or the outline pass, never both.
            return new UnitDrawPermissions(lodMask, !isOutline, isOutline);
        }
    }
}
