


/*
 * Tracks registered Transforms with an enabled flag per slot and turns them into world matrices in
 * one parallel Burst job. Register appends to the transform access array and sets the flag;
 * Unregister and UpdateInstanceData change only the managed flag array, which
 * ParseTransformsToTRSes copies to native memory before scheduling the job and waiting on it. Slot
 * indices are handed out in order and not reused.
 */
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using Unity.Jobs.LowLevel.Unsafe;
using Unity.Mathematics;

using UnityEngine;
using UnityEngine.Jobs;

namespace meldefen.Regiments.InstancedDrawers
{
    public class TRADrawSource
    {
        protected int dataCount;

        protected TransformAccessArray transformAccArr;
        protected NativeArray<bool> trFlags;
        /// <summary>
        /// Written from the main thread at any time; copied into trFlags on each parse because the
        /// job cannot read a managed array.
        /// </summary>
        protected bool[] tfFlagsArr;

        protected NativeCounter drawCounter;

        JobHandle jobHandlePool;

        public TRADrawSource(int size = 20_000)
        { 
            dataCount = 0;

            transformAccArr = new TransformAccessArray(size);
            trFlags = new NativeArray<bool>(size, Allocator.Persistent);
            tfFlagsArr = new bool[size];

            drawCounter = new NativeCounter(Allocator.Persistent);
        }

        public void Release()
        {
            transformAccArr.Dispose();
            trFlags.Dispose();
            drawCounter.Dispose();
        }

        public void Register(Transform transform, out int index)
        {
            index = dataCount;

            if (index >= transformAccArr.length) {

                ExpandSource(transformAccArr.length > 2000 ? transformAccArr.length + 1000 : transformAccArr.length * 2);
            }

            transformAccArr.Add(transform);
            tfFlagsArr[index] = true;

            // The next Register takes the following index, so an index freed by Unregister is
            // never handed out again.
            ++dataCount;
        }

        public void Unregister(int index)
        { 
            tfFlagsArr[index] = false;
        }

        public void UpdateInstanceData(int index, bool state)
        {
            tfFlagsArr[index] = state;
        }

        protected void ExpandSource(int newCapacity)
        { }

        public void ParseTransformsToTRSes(NativeArray<Matrix4x4> outputList, out int count)
        { 
            // CopyFrom needs equal lengths; both arrays were created with size.
            trFlags.CopyFrom(tfFlagsArr);
            drawCounter.Count = 0;
            var job = new CopyTRSJob(outputList, trFlags, drawCounter);
            // ScheduleReadOnly only reads the transforms, in batches of 8; Complete blocks at
            // once, so outputList is filled when this returns.
            jobHandlePool = job.ScheduleReadOnly(transformAccArr, 8);

            jobHandlePool.Complete();
            // Every registered slot is drawn while any is enabled, so the disabled slots below
            // the highest one stay in place as empty matrices.
            count = drawCounter.Count > 0 ? dataCount : 0;
        }


        /// <summary>
        /// Runs once for each transform in the access array, with ii as its slot, so flags and
        /// output share that index.
        /// </summary>
        [BurstCompile]
        struct CopyTRSJob : IJobParallelForTransform
        {
            [ReadOnly] public NativeArray<bool> trFlags;
            [WriteOnly] public NativeArray<Matrix4x4> outputTRSes;
            /// <summary>
            /// The concurrent form lets parallel Execute calls increment one shared counter.
            /// </summary>
            [WriteOnly] public NativeCounter.Concurrent outputCount;

            public CopyTRSJob(NativeArray<Matrix4x4> TRSes, NativeArray<bool> trFlags, NativeCounter outputCount)
            {
                this.trFlags = trFlags;
                this.outputTRSes = TRSes;
                this.outputCount = outputCount;
            }

            public void Execute(int ii, TransformAccess tf)
            {
                // Disabled slots get an empty matrix, which draws nothing, so output keeps its
                // slot indices.
                if (!trFlags[ii]) {

                    outputTRSes[ii] = default;
                    return;
                }

                outputTRSes[ii] = tf.localToWorldMatrix;
                // Counts only the enabled slots, which tells whether anything is drawn at all.
                outputCount.Increment();
            }
        }
    }
}
