/*
 * Describes one material pass to bake: the LODs it is drawn in, its material and sub-mesh, whether
 * it is an outline, and whether it gets a motion pass.
 */
using meldefen.Regiments.InstancedDrawers;
using UnityEngine;



namespace meldefen.Regiments.Units.Rigging
{
    public class UPRSetup
    {
        public eUPRLODFlags lodMask;
        public bool isOutline;
        public Material mat;
        public int subMeshID;
        public bool doMotionPass;

        public UPRSetup(eUPRLODFlags usedFlags, Material material, bool isOutliner = false, int subMeshID = 0,
            bool doMotionPass = false, bool canBeCutByTurretMask = false)
        {
            this.lodMask = usedFlags;
            this.mat = material;
            this.isOutline = isOutliner;
            this.subMeshID = subMeshID;
            this.doMotionPass = doMotionPass;
        }

        /// <summary>
        /// The last two permission flags are always opposite: the second is set for regular setups,
        /// the third for outline ones.
        /// </summary>
        public UnitDrawPermissions GetDrawPermissions()
        {
            return new UnitDrawPermissions(lodMask, !isOutline, isOutline);
        }
    }
}
