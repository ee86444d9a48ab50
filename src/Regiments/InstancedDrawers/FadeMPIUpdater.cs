/*
 * Appends one per-instance entry carrying the fade value at index mpiCount of a
 * UnitMaterialPropertyItemArray, then increments it. It throws when that index is past the
 * properties array.
 */
using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public class FadeMPIUpdater : MonoBehaviour, IMPIUpdater
    {
        public float value;

        public void AddMPIAInstanceData( IMPIArray mpia )
        {
            var um = mpia as UnitMaterialPropertyItemArray;
            var length = um.mpiCount;
            if (um.properties.Length <= length) throw new UnityException($"MPIAException: Out of bounds instance data for MPIA Length {um.properties.Length}");

            var writeProperty = new UnitMaterialPropertyItemArray.UnitProperties
            {
                fadeVal = value,
            };

            um.properties[length] = writeProperty;
            um.Increment();
        }
    }
}
