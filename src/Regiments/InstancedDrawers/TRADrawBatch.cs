/*
 * Draws instances that follow registered Transforms. A TRADrawSource tracks the transforms and
 * their enabled flags; each UpdateBuffers copies their world matrices into native arrays and
 * uploads them, keeping the prior frame's matrices in a second buffer for motion vectors.
 * Registering grows the arrays and GPU buffers when slots run short. An optional property-item
 * array gathers per-instance data from updaters during a cycle and writes it into the same
 * property block.
 */
#nullable enable




using System;

using Unity.Collections;
using Unity.Jobs;

using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public class TRADrawBatch
    {
        protected TRADrawSource sourceData;

        protected bool doMotion;
        protected int registerCount;

        protected IMPIArray mpia;
        protected bool hasMPIA;

        protected ComputeBuffer? propertiesBuffer;
        protected ComputeBuffer? prevBuffer;

        public MaterialPropertyBlock mpb;

        public int drawCount;
        public NativeArray<Matrix4x4> TRSes;
        public NativeArray<Matrix4x4> prevTRSes;

        protected bool shouldRender;

        public const int Stride = 64;

        protected readonly int propID = Shader.PropertyToID("_MeshProperties");
        protected readonly int prevID = Shader.PropertyToID("_PrevProperties");

        public TRADrawBatch(bool doMotion, int size, IMPIArray mpia = null)
        {
            this.doMotion = doMotion;
            // The source starts with 20,000 transform slots whatever size is given.
            sourceData = new(20_000);

            TRSes = new(size, Allocator.Persistent);
            prevTRSes = new(size, Allocator.Persistent);

            this.mpia = mpia;
            hasMPIA = mpia != null;
            if (hasMPIA) {
                mpia!.Expand(size);
            }

            propertiesBuffer = new ComputeBuffer(size, Stride);
            prevBuffer = new ComputeBuffer(size, Stride);
            mpb = new MaterialPropertyBlock();
            mpb.SetBuffer(propID, propertiesBuffer);
            mpb.SetBuffer(prevID, prevBuffer);
        }

        public virtual void Release()
        {
            propertiesBuffer?.Release();
            propertiesBuffer = null;
            prevBuffer?.Release();
            prevBuffer = null;
            TRSes.Dispose();
            prevTRSes.Dispose();
            if (hasMPIA) {
                mpia.Release();
            }
            sourceData.Release();
        }       

        public void Register(Transform transform, out int index)
        {
            sourceData.Register(transform, out index);
            ++registerCount;
            // Grows when the live count or the highest index reaches the array length; the source
            // never reuses indices, so index + 1 tracks the used extent. Growth doubles up to
            // 2000, then adds 1000: e.g. 1500 becomes 3000, 3000 becomes 4000.
            if (Math.Max(registerCount, index + 1) >= TRSes.Length) {

                ExpandDrawData(TRSes.Length > 2000 ? TRSes.Length + 1000 : TRSes.Length * 2);
            }
        }

        public void Unregister(int index)
        {
            sourceData.Unregister(index);
            // The slot's flag is cleared but its index stays taken, which is why the live count
            // and highest index can differ.
            --registerCount;
        }

        public void UpdateInstanceData(int index, bool state) => sourceData.UpdateInstanceData(index, state);

        /// <summary>
        /// The updater appends at the array's next position rather than at index, so entry order
        /// follows call order.
        /// </summary>
        public void UpdateInstanceData(int index, bool state, IMPIUpdater mpiUpdater)
        {
            UpdateInstanceData(index, state);
            if (hasMPIA) {
                mpiUpdater.AddMPIAInstanceData(mpia);
            }
        }
      
        /// <summary>
        /// GetExpanded keeps existing matrices; the new GPU buffers start empty and are filled on
        /// the next UpdateBuffers.
        /// </summary>
        protected void ExpandDrawData(int newCapacity)
        {
            if (hasMPIA) {

                mpia.Expand(newCapacity);
            }

            TRSes = TRSes.GetExpanded(newCapacity);
            propertiesBuffer?.Release();
            propertiesBuffer = new ComputeBuffer(newCapacity, Stride);  

            prevTRSes = prevTRSes.GetExpanded(newCapacity);
            prevBuffer?.Release();
            prevBuffer = new ComputeBuffer(newCapacity, Stride);

            mpb.SetBuffer(propID, propertiesBuffer);
            mpb.SetBuffer(prevID, prevBuffer);
        }
  
        public virtual void UpdateBuffers()
        {
            if (hasMPIA) {
                mpia.StartCycle();
            }

            // Before the parse overwrites TRSes, the last parsed matrices become the previous
            // ones.
            if (doMotion) {
                TRSes.CopyTo(prevTRSes);
            }

            // drawCount comes back as every registered slot, or 0 when no slot is enabled.
            sourceData.ParseTransformsToTRSes(TRSes, out drawCount);


            if (drawCount > 0) {
                if (hasMPIA) {
                    mpia.GetUpdatedMPB(mpb);
                }

                // Uploads the first drawCount matrices, one for each registered slot.
                propertiesBuffer.SetData(TRSes, 0, 0, drawCount);

                // The previous-matrix buffer is uploaded only when TAA is on in video settings.
                if (SettingsManager.active.videoSettings.hasTAA) {
                    prevBuffer.SetData(prevTRSes, 0, 0, drawCount);
                }
            }
        }
    }
}
