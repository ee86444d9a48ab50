/*
 * Bit flags for LOD levels; LODAll is its own bit (8), not LOD0|LOD1|LOD2 (7).
 */
using System;
using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    [Flags]
    public enum eUPRLODFlags
    {
        None = 0, LOD0 = 0b001, LOD1 = 0b010, LOD2 = 0b100, LODAll = 0b1000
    }
}
