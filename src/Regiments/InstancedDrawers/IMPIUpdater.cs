/*
 * Declares one call that adds instance data into a given IMPIArray.
 */
using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public interface IMPIUpdater
    {
        void AddMPIAInstanceData(IMPIArray mpia);
    }
}
