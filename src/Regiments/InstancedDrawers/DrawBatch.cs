/*
 * Keeps a growable GPU buffer of instance matrices and exposes it to shaders through a
 * MaterialPropertyBlock under `_MeshProperties`. Each cycle follows StartCycle, then Add calls,
 * then EndCycle. StartCycle resets drawCount and opens a write mapping over the whole buffer. Add
 * writes each matrix at slot drawCount and doubles the capacity once it is full. EndCycle closes
 * the mapping with drawCount elements and lets an optional IMPIArray fill its per-instance data
 * into the same property block.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using Unity.Collections;
using UnityEngine;


namespace meldefen.Regiments.InstancedDrawers
{
    /// <summary>
    /// Tracks whether a SubUpdates mapping of parentBuffer is open, so that a second BeginWrite or
    /// EndWrite does not map or unmap it twice.
    /// </summary>
    public class BatchNatArray<T> where T : struct
    {
        public NativeArray<T> bufferNatArray;
        public ComputeBuffer parentBuffer;

        public bool isWriting;

        public BatchNatArray( ComputeBuffer parentBuffer )
        {
            this.parentBuffer = parentBuffer ?? throw new ArgumentNullException(nameof(parentBuffer));
        }

        public int Length => bufferNatArray.Length;

        public NativeArray<T> BeginWrite() => BeginWrite(0, parentBuffer.count);

        public NativeArray<T> BeginWrite( int startId, int count )
        {
            // While a mapping is open, the range arguments are ignored and the array already
            // mapped is returned.
            if ( !isWriting )
                bufferNatArray = parentBuffer.BeginWrite<T>(startId, count);
            isWriting = true;

            return bufferNatArray;
        }
        public void EndWrite( int writeCount )
        {
            // Always clears the flag, but only unmaps when a mapping is open and the buffer is
            // still valid. After Release, Dispose therefore only resets state.
            if ( isWriting && parentBuffer != null && parentBuffer.IsValid() )
                parentBuffer.EndWrite<T>(writeCount);

            isWriting = false;
        }

        /// <summary>
        /// Ends an open write like EndWrite and returns a copy of the writeCount elements written,
        /// for WriteKept to put in the next write; null when no write is open.
        /// </summary>
        public T[] EndWriteKeeping( int writeCount )
        {
            T[] kept = null;
            if ( isWriting )
            {
                kept = new T[Math.Min(writeCount, Length)];
                NativeArray<T>.Copy(bufferNatArray, kept, kept.Length);
            }
            EndWrite(writeCount);
            return kept;
        }

        /// <summary>
        /// Writes the elements that EndWriteKeeping returned at the start of the open write.
        /// </summary>
        public void WriteKept( T[] kept )
        {
            if ( kept != null ) NativeArray<T>.Copy(kept, bufferNatArray, kept.Length);
        }

        public void Dispose()
        {
            if ( isWriting ) EndWrite(0);
        }
    }

	/*
	 * some kind of shared batch group, be it static or dynamic
	 */
    public class DrawBatch
    {
        public MaterialPropertyBlock mpb;
        public int drawCount;
        protected IMPIArray mpia;
        protected bool hasMPIA;
        /// <summary>
        /// Stride is 64 because a Matrix4x4 holds 16 four-byte floats.
        /// </summary>
        protected readonly int propID = Shader.PropertyToID("_MeshProperties");

        
        public BatchNatArray<Matrix4x4> TRSes;


        protected ComputeBuffer propertiesBuffer;

        public DrawBatch( int size, IMPIArray mpia = null   )
        {
            curSize = size;
            this.mpia = mpia;
            hasMPIA = mpia != null;
            // The instance-data array is sized before the buffers, so both start with the same
            // capacity.
            if ( hasMPIA ) mpia.Expand(size);
            PrepareBuffers(size);

        }

        protected virtual void PrepareBuffers( int size )
        {
            propertiesBuffer = new ComputeBuffer(size, Stride, type: ComputeBufferType.Default, mode: ComputeBufferMode.SubUpdates);
            TRSes = new BatchNatArray<Matrix4x4>(propertiesBuffer);
            mpb = new MaterialPropertyBlock();
            mpb.SetBuffer(propID, propertiesBuffer);
        }

        public const int Stride = 64;

        protected int curSize;
        protected bool isWriting;
        protected bool wasWriting;


        /// <summary>
        /// If a write is still open from an unfinished cycle, the old mapping is reused and
        /// drawCount restarts at 0.
        /// </summary>
        public virtual void StartCycle()
        {
            drawCount = 0;

            if ( hasMPIA ) mpia.StartCycle();

            if ( !isWriting ) StartWrite();
        }

        public virtual void Release()
        {
            isWriting = false;
            if ( propertiesBuffer != null )
                propertiesBuffer.Release();
            propertiesBuffer = null;

            if ( hasMPIA ) mpia.Release();

            
            if (TRSes != null) TRSes.Dispose();
        }

        /// <summary>
        /// The matrix upload is closed before the IMPIArray writes into mpb.
        /// </summary>
        public void EndCycle()
        {
            FinishWrite();
            if ( hasMPIA )
                mpia.GetUpdatedMPB(mpb);
        }

        protected virtual void StartWrite()
        {
            TRSes.BeginWrite();
            isWriting = true;
        }



        protected virtual void FinishWrite()
        {
            isWriting = false;
            TRSes.EndWrite(drawCount);

            
        }

        public void Add( IList<Matrix4x4> trses )
        {
            trses.ForEach(t => { Add(t); });
        }

        public void Add( Matrix4x4 trs )
        {
            Add(trs, null, false);
            
        }
        public void Add( Matrix4x4 trs, IMPIUpdater mpiaUpdater, bool hasMpiaUpdater )
        {
            AddTRS(trs);
            // Per-instance data is added only while a mapping is open and an updater was passed.
            // This keeps it in step with the matrix slots.
            if ( hasMPIA&hasMpiaUpdater && isWriting ) mpiaUpdater.AddMPIAInstanceData(mpia);
            // The check runs after the write. With 512 slots, the 512th Add stores at index 511,
            // raises drawCount to 512 and grows the buffer to 1024 before the next write.
            if ( drawCount >= curSize ) Expand(curSize*2);
        }

        protected virtual void AddTRS( Matrix4x4 trs )
        {
            // Outside a write, only the count advances, so the matrix is not stored.
            if ( TRSes.isWriting ) TRSes.bufferNatArray[drawCount] = trs;
            drawCount++;
        }

        public void EnsureSize( int count )
        {
            // The result is at least the current size plus count. With a 512-long mapped array and
            // count 600, the capacity becomes Max(1112, 1024), which is 1112.
            if ( count > curSize ) Expand(Mathf.Max(curSize+count, TRSes.Length*2));
        }
        /// <summary>
        /// The matrices written so far in the open cycle are copied to the new buffer and writing
        /// continues in it.
        /// </summary>
        protected virtual void Expand( int newCapacity )
        {
            wasWriting = isWriting;
            curSize = newCapacity;

            if ( hasMPIA ) mpia.Expand(newCapacity);

            // Closes the open mapping with drawCount elements before its buffer is released, so the
            // wrapper's isWriting flag is reset before it is pointed at the new buffer.
            var kept = wasWriting ? TRSes.EndWriteKeeping(drawCount) : null;

            // The old buffer is released only after its mapping is closed and its contents are
            // copied out.
            if ( propertiesBuffer != null ) propertiesBuffer.Release();

            propertiesBuffer = new ComputeBuffer(newCapacity, Stride, type: ComputeBufferType.Default, mode: ComputeBufferMode.SubUpdates);

            TRSes.parentBuffer = propertiesBuffer;

            mpb.SetBuffer(propID, propertiesBuffer);

            isWriting = false;
            // The new buffer is mapped whole, and the kept matrices are copied to its start, so
            // drawCount stays valid as the next slot.
            if ( wasWriting )
            {
                StartWrite();
                TRSes.WriteKept(kept);
            }
        }
    }
}
