/*
 * Serializable request from a renderer: the LOD levels it belongs to and whether it wants its
 * model and/or outline drawn. Permission controllers compare it with their own state.
 */
using System;
using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    [Serializable]
    public class UnitDrawPermissions
    {
        public bool allowModel = false;
        public bool allowOutline = false;
        public eUPRLODFlags lodMask;
        /// <summary>
        /// Not set by the constructor, so it stays false unless serialized data sets it.
        /// </summary>
        public bool onlyStatic;

        public UnitDrawPermissions(eUPRLODFlags lodMask, bool allowModel, bool allowOutline)
        {
            this.lodMask = lodMask;
            this.allowModel = allowModel;
            this.allowOutline = allowOutline;
        }
    }
}
