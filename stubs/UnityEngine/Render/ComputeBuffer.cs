// Stand-in for UnityEngine.ComputeBuffer and ComputeShader: buffers keep their data (and the
// counter of append buffers); kernels are found by name and dispatching does nothing.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Unity.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Data copies go through the bytes of a plain struct span and are clipped at the end of the
    /// buffer. FindKernel adds any name it has not seen and returns that name's new index.
    /// </summary>
    [Flags] public enum ComputeBufferType { Default = 0, Append = 2, IndirectArguments = 256 }
    public enum ComputeBufferMode { Immutable, SubUpdates = 4 }

    public sealed partial class ComputeBuffer : IDisposable
    {
        byte[] m_data;
        uint m_counter;

        public ComputeBuffer(int count, int stride) : this(count, stride, ComputeBufferType.Default, ComputeBufferMode.Immutable) { }
        public ComputeBuffer(int count, int stride, ComputeBufferType type) : this(count, stride, type, ComputeBufferMode.Immutable) { }
        public ComputeBuffer(int count, int stride, ComputeBufferType type, ComputeBufferMode mode)
        {
            this.count = count;
            this.stride = stride;
            // Count and stride are not checked here, whereas Unity rejects a non-positive count or
            // a stride that is not a positive multiple of 4.
            m_data = new byte[(long)count * stride];
        }

        public int count { get; }
        public int stride { get; }
        public bool IsValid() => m_data != null;
        public void Release() => m_data = null;
        public void Dispose() => Release();

        // Copies elements of a plain struct array in and out of the kept bytes.
        void Copy<T>(T[] data, int managedStart, int bufferStart, int elements, bool toBuffer) where T : struct
        {
            if (m_data == null || elements <= 0) return;
            var managed = MemoryMarshal.AsBytes(new Span<T>(data, managedStart, elements));
            var kept = new Span<byte>(m_data, bufferStart * stride, Math.Min(managed.Length, m_data.Length - bufferStart * stride));
            if (toBuffer) managed.Slice(0, kept.Length).CopyTo(kept);
            else kept.CopyTo(managed);
        }

        public void SetData<T>(T[] data) where T : struct => Copy(data, 0, 0, data.Length, true);
        public void SetData<T>(T[] data, int managedBufferStartIndex, int computeBufferStartIndex, int count) where T : struct => Copy(data, managedBufferStartIndex, computeBufferStartIndex, count, true);
        public void SetData<T>(List<T> data) where T : struct => SetData(data.ToArray());
        public void SetData<T>(NativeArray<T> data) where T : struct => SetData(data.ToArray());
        public void SetData<T>(NativeArray<T> data, int nativeBufferStartIndex, int computeBufferStartIndex, int count) where T : struct => SetData(data.ToArray(), nativeBufferStartIndex, computeBufferStartIndex, count);
        public void GetData<T>(T[] data) where T : struct => Copy(data, 0, 0, data.Length, false);

        // A write maps a range of the buffer to an array; EndWrite keeps the first elements written.
        object m_mapped;
        int m_mappedStart;
        public NativeArray<T> BeginWrite<T>(int computeBufferStartIndex, int count) where T : struct
        {
            var values = new T[count];
            Copy(values, 0, computeBufferStartIndex, count, false);
            var mapped = new NativeArray<T>(values, Allocator.Persistent);
            m_mapped = mapped;
            m_mappedStart = computeBufferStartIndex;
            return mapped;
        }
        public void EndWrite<T>(int countWritten) where T : struct
        {
            if (m_mapped is NativeArray<T> mapped && mapped.IsCreated) SetData(mapped.ToArray(), 0, m_mappedStart, Math.Min(countWritten, mapped.Length));
            m_mapped = null;
        }

        public void SetCounterValue(uint counterValue) => m_counter = counterValue;
        public static void CopyCount(ComputeBuffer src, ComputeBuffer dst, int dstOffsetBytes)
        {
            if (dst.m_data != null) BitConverter.TryWriteBytes(new Span<byte>(dst.m_data, dstOffsetBytes, 4), src.m_counter);
        }
    }

    public partial class ComputeShader : Object
    {
        readonly List<string> m_kernels = new List<string>();

        public int FindKernel(string name)
        {
            int i = m_kernels.IndexOf(name);
            if (i < 0) { m_kernels.Add(name); i = m_kernels.Count - 1; }
            return i;
        }
        /// <summary>
        /// Always 64, 1, 1 for any kernel, whereas Unity reads the thread counts the kernel
        /// declares.
        /// </summary>
        public void GetKernelThreadGroupSizes(int kernelIndex, out uint x, out uint y, out uint z) { x = 64; y = 1; z = 1; }
        public void Dispatch(int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ) { }

        public void SetFloat(int nameID, float val) { }
        public void SetInt(int nameID, int val) { }
        public void SetBool(int nameID, bool val) { }
        public void SetVector(int nameID, Vector4 val) { }
        public void SetMatrix(int nameID, Matrix4x4 val) { }
        public void SetBuffer(int kernelIndex, int nameID, ComputeBuffer buffer) { }
        public void SetTexture(int kernelIndex, int nameID, Texture texture) { }
    }
}
