/*
 * Appends this image's tint, fade and fill as the next entry of an image property array, at the
 * array's current count, then advances it; any other array type throws an ArgumentException.
 */
using System;

using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public class InstancedImageMPIUpdater : MonoBehaviour, IMPIUpdater
    {
        public Color tint;
        public float fade;
        public float fill;

        public void AddMPIAInstanceData(IMPIArray mpia)
        {
            if (!(mpia is InstancedImageMaterialPropertyItemArray mpiaTyped)) {

                throw new ArgumentException("InstancedDraw Exception: MPIA type is incompatible with updater");
            }

            var idx = mpiaTyped.mpiCount;
            mpiaTyped.properties[idx] = new InstancedImageMaterialPropertyItemArray.ImageProperties {
                fade = fade,
                fill = fill,
                tint = tint,
            };

            mpiaTyped.Increment();
        }
    }
}
