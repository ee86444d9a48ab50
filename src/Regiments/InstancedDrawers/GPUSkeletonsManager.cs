/*
 * Keeps one GPU buffer of skeleton poses that every shader can read through a global property, and
 * hands out slots in it by ID. Awake allocates 10,000 slots of seven matrices each, uploads them
 * and binds the buffer globally. Update uploads the whole native array every frame, so a slot's
 * matrices written at slot × 7 reach the GPU on the next upload. Register and Unregister take IDs
 * from a stack and return them to it.
 */
using System.Collections.Generic;

using Unity.Burst;
using Unity.Jobs;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;

using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public class GPUSkeletonsManager : GlobalBehaviour
    {
        protected readonly int landSkelBufferID = Shader.PropertyToID("_LandSkels");

        ComputeBuffer landSkelBuffer;

        public NativeArray<Matrix4x4> skelArray;

        public const int landSkelItemCnt = 7;
        /// <summary>
        /// Bytes per slot are 4 × 16 floats × 7 matrices = 448, so the buffer's capacity elements
        /// cover exactly the capacity × 7 matrices in skelArray.
        /// </summary>
        public static int landSkelStride => sizeof(float) * 4 * 4 * landSkelItemCnt;

        Stack<int> freeIndicesStack;
        const int capacity = 10_000;

        static SceneSingletonAccessor<GPUSkeletonsManager> ia = new(false);
        public static GPUSkeletonsManager active => ia.instance;

        protected override void Awake()
        {
            base.Awake();

            skelArray = new NativeArray<Matrix4x4>(capacity * landSkelItemCnt, Allocator.Persistent);

            landSkelBuffer = new ComputeBuffer(capacity, landSkelStride);
            landSkelBuffer.SetData(skelArray);
            Shader.SetGlobalBuffer(landSkelBufferID, landSkelBuffer);

            freeIndicesStack = new(capacity);
            // Pushed in descending order so Pop hands out slot 0 first.
            for (int ii = capacity - 1; ii >= 0; --ii) {
                freeIndicesStack.Push(ii);
            }
        }

        void Update()
        {
            landSkelBuffer.SetData(skelArray);
        }

        void OnDisable()
        {
            if (skelArray.IsCreated) { 
                skelArray.Dispose();
            }
            landSkelBuffer?.Dispose();
        }

        public void Register(out int skelID)
        {
            // An empty stack makes Pop throw, so no more than 10,000 IDs can be out at once.
            skelID = freeIndicesStack.Pop();
        }

        public void Unregister(int skelID)
        {
            freeIndicesStack.Push(skelID);
        }
    }
}
