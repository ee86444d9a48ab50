
/*
 * Extends DrawBatch with a second GPU buffer holding each instance's previous matrix, for motion
 * vectors. Both buffers are bound to the property block, opened and closed in the same write
 * cycle, and replaced together on expand. AddTRS moves a slot's current matrix into the previous
 * array before writing the new one.
 */
using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public class MVDrawBatch : DrawBatch
    {
        public BatchNatArray<Matrix4x4> prevTRSes;

        protected ComputeBuffer prevBuffer;

        protected readonly int prevID = Shader.PropertyToID("_PrevProperties");

        public MVDrawBatch(int size, IMPIArray mpia = null) : base(size, mpia) { }

        protected override void PrepareBuffers(int size)
        {
            // SubUpdates mode lets the buffer be mapped for direct writes between begin and end
            // write, which BatchNatArray relies on.
            propertiesBuffer = new ComputeBuffer(size, Stride, ComputeBufferType.Default, ComputeBufferMode.SubUpdates);
            TRSes = new BatchNatArray<Matrix4x4>(propertiesBuffer);
            prevBuffer = new ComputeBuffer(size, Stride, ComputeBufferType.Default, ComputeBufferMode.SubUpdates);
            prevTRSes = new BatchNatArray<Matrix4x4>(prevBuffer);
            mpb = new MaterialPropertyBlock();
            mpb.SetBuffer(propID, propertiesBuffer);
            mpb.SetBuffer(prevID, prevBuffer);
        }

        public override void Release()
        {
            base.Release();
            prevBuffer?.Release();
            prevBuffer = null;
            prevTRSes?.Dispose();
        }

        protected override void StartWrite()
        {
            base.StartWrite();
            prevTRSes.BeginWrite();
        }

        protected override void FinishWrite()
        {
            base.FinishWrite();
            prevTRSes.EndWrite(drawCount);
        }

        protected override void AddTRS(Matrix4x4 trs)
        {
            if (prevTRSes.isWriting && TRSes.isWriting) {
                // Copies what the current array holds at this slot into the previous array, then
                // replaces it; e.g. slot 3's old matrix lands in _PrevProperties slot 3. If either
                // write is not open, nothing is stored but the count still advances.
                prevTRSes.bufferNatArray[drawCount] = TRSes.bufferNatArray[drawCount];
                TRSes.bufferNatArray[drawCount] = trs;
            }
            drawCount++;
        }

        protected override void Expand(int newCapacity)
        {
            base.Expand(newCapacity);
            // A write in progress on the old buffer is closed with the current count before that
            // buffer is released; the matrices written so far are copied to the new buffer, where
            // the write goes on.
            var kept = wasWriting ? prevTRSes.EndWriteKeeping(drawCount) : null;
            prevBuffer?.Release();
            prevBuffer = new ComputeBuffer(newCapacity, Stride, ComputeBufferType.Default, ComputeBufferMode.SubUpdates);
            prevTRSes.parentBuffer = prevBuffer;
            if (wasWriting) {
                prevTRSes.BeginWrite();
                prevTRSes.WriteKept(kept);
            }
            // The property block would otherwise still point at the released buffer.
            mpb.SetBuffer(prevID, prevBuffer);
        }
    }
}
