/*
 * MonoBehaviour on a figure's model that supplies its per-instance material values. The three
 * variation values, one each for body, helmet and skin, are set by Init. The parameterless
 * overload draws them at random from 0 to 1. Skinning frame data comes from SetFrameData.
 * AddMPIAInstanceData appends one BoidProperties entry with these values to a boid property array.
 */
using meldefen.Regiments.InstancedDrawers;
using System.Runtime.CompilerServices;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Mathematics;
using UnityEngine;

namespace meldefen.Regiments.Dismounts
{
    public class BoidMPIUpdater : MonoBehaviour, IMPIUpdater
    {
        [HideInInspector] public float bodyRng = 0;
        [HideInInspector] public float helmetRng = 0;
        [HideInInspector] public float skinRng = 0;

        Vector4 skinningData = new Vector4(0, 0, 0, 0);

        public void Init(float bodyRng, float helmetRng, float skinRng)
        {
            this.bodyRng = bodyRng;
            this.helmetRng = helmetRng;
            this.skinRng = skinRng;
        }

        public void Init()
        {
            this.bodyRng = UnityEngine.Random.value;
            this.helmetRng = UnityEngine.Random.value;
            this.skinRng = UnityEngine.Random.value;
        }

        public void SetFrameData(int frameIndex, int pixelSegmentation)
        {
            // The frame index and pixel segmentation go in x and y; z and w stay zero.
            skinningData = new Vector4(frameIndex, pixelSegmentation, 0, 0);
        }

        public void AddMPIAInstanceData(IMPIArray mpia)
        {
            // The `as` cast yields null for any other array type, which makes the next line throw.
            // Capacity is not checked before the write at mpiCount.
            BoidMaterialPropertyItemArray mpiA = mpia as BoidMaterialPropertyItemArray;
            int count = mpiA.mpiCount;
            BoidMaterialPropertyItemArray.BoidProperties bProps = new BoidMaterialPropertyItemArray.BoidProperties()
            {
                bodyVal = bodyRng,
                helmetVal = helmetRng,
                skinVal = skinRng,
                skinningData = skinningData
            };
            mpiA.properties[count] = bProps;
            mpiA.Increment();
        }
    }
}
