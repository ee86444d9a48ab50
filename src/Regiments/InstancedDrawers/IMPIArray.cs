/*
 * Declares instance data array operations: filling a MaterialPropertyBlock, starting a cycle,
 * releasing, and growing capacity.
 */
using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public interface IMPIArray
    {
        void GetUpdatedMPB(MaterialPropertyBlock mpb);
        void StartCycle();
        void Release();
        void Expand(int newCapacity);
    }
}
