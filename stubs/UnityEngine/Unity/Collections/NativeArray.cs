// Stand-in for Unity.Collections.NativeArray<T>: a view on a managed array (shared by copies of the
// struct, as a native buffer is), with Allocator and NativeArrayOptions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Unity.Collections
{
    public enum Allocator { Invalid = 0, None = 1, Temp = 2, TempJob = 3, Persistent = 4, AudioKernel = 5 }

    public enum NativeArrayOptions { UninitializedMemory = 0, ClearMemory = 1 }

    public partial struct NativeArray<T> : IDisposable, IEnumerable<T>, IEquatable<NativeArray<T>> where T : struct
    {
        T[] m_Buffer;
        int m_Offset;
        int m_Length;

        /// <summary>
        /// The allocator and options are ignored. Memory always starts zeroed, even with
        /// UninitializedMemory, and Allocator.Invalid or None is accepted where Unity throws
        /// ArgumentException.
        /// </summary>
        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory)
        {
            if (length < 0) throw new ArgumentOutOfRangeException(nameof(length), "Length must be >= 0");
            m_Buffer = new T[length];
            m_Offset = 0;
            m_Length = length;
        }
        public NativeArray(T[] array, Allocator allocator) : this(array.Length, allocator) { Array.Copy(array, m_Buffer, array.Length); }
        public NativeArray(NativeArray<T> array, Allocator allocator) : this(array.Length, allocator) { array.CopyTo(m_Buffer); }
        // Shares `storage` (used by stand-ins that hand out a view on their own data).
        internal NativeArray(T[] storage, int offset, int length) { m_Buffer = storage; m_Offset = offset; m_Length = length; }

        public int Length => m_Length;
        public bool IsCreated => m_Buffer != null;

        public T this[int index]
        {
            get
            {
                CheckIndex(index);
                return m_Buffer[m_Offset + index];
            }
            set
            {
                CheckIndex(index);
                m_Buffer[m_Offset + index] = value;
            }
        }

        void CheckIndex(int index)
        {
            if (m_Buffer == null) throw new ObjectDisposedException("The NativeArray has been deallocated, it is not allowed to access it");
            if ((uint)index >= (uint)m_Length) throw new IndexOutOfRangeException($"Index {index} is out of range of '{m_Length}' Length.");
        }

        public void Dispose()
        {
            if (m_Buffer == null) throw new ObjectDisposedException("The NativeArray has already been deallocated");
            // Only this copy of the struct is marked disposed. Other copies and sub-arrays still
            // read the buffer, whereas Unity's safety checks make every copy throw after Dispose.
            m_Buffer = null;
            m_Length = 0;
        }
        public Jobs.JobHandle Dispose(Jobs.JobHandle inputDeps)
        {
            // This disposes at once and returns inputDeps; Unity schedules the release after
            // inputDeps and returns a new job handle.
            Dispose();
            return inputDeps;
        }

        public void CopyFrom(T[] array) => Copy(array, this);
        public void CopyFrom(NativeArray<T> array) => Copy(array, this);
        public void CopyTo(T[] array) => Copy(this, array);
        public void CopyTo(NativeArray<T> array) => Copy(this, array);
        public T[] ToArray()
        {
            var result = new T[m_Length];
            Array.Copy(m_Buffer, m_Offset, result, 0, m_Length);
            return result;
        }
        public NativeArray<T> GetSubArray(int start, int length)
        {
            if (start < 0 || length < 0 || start + length > m_Length) throw new ArgumentOutOfRangeException(nameof(start));
            return new NativeArray<T>(m_Buffer, m_Offset + start, length);
        }

        public static void Copy(NativeArray<T> src, NativeArray<T> dst) => Copy(src, 0, dst, 0, CheckSameLength(src.Length, dst.Length));
        public static void Copy(T[] src, NativeArray<T> dst) => Copy(src, 0, dst, 0, CheckSameLength(src.Length, dst.Length));
        public static void Copy(NativeArray<T> src, T[] dst) => Copy(src, 0, dst, 0, CheckSameLength(src.Length, dst.Length));
        public static void Copy(NativeArray<T> src, NativeArray<T> dst, int length) => Copy(src, 0, dst, 0, length);
        public static void Copy(T[] src, NativeArray<T> dst, int length) => Copy(src, 0, dst, 0, length);
        public static void Copy(NativeArray<T> src, T[] dst, int length) => Copy(src, 0, dst, 0, length);
        public static void Copy(NativeArray<T> src, int srcIndex, NativeArray<T> dst, int dstIndex, int length)
        {
            CheckRange(srcIndex, length, src.m_Length);
            CheckRange(dstIndex, length, dst.m_Length);
            Array.Copy(src.m_Buffer, src.m_Offset + srcIndex, dst.m_Buffer, dst.m_Offset + dstIndex, length);
        }
        public static void Copy(T[] src, int srcIndex, NativeArray<T> dst, int dstIndex, int length)
        {
            CheckRange(dstIndex, length, dst.m_Length);
            Array.Copy(src, srcIndex, dst.m_Buffer, dst.m_Offset + dstIndex, length);
        }
        public static void Copy(NativeArray<T> src, int srcIndex, T[] dst, int dstIndex, int length)
        {
            CheckRange(srcIndex, length, src.m_Length);
            Array.Copy(src.m_Buffer, src.m_Offset + srcIndex, dst, dstIndex, length);
        }
        static int CheckSameLength(int a, int b)
        {
            if (a != b) throw new ArgumentException("source and destination length must be the same");
            return a;
        }
        static void CheckRange(int index, int length, int total)
        {
            if (index < 0 || length < 0 || index + length > total) throw new ArgumentOutOfRangeException(nameof(length));
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < m_Length; i++) yield return m_Buffer[m_Offset + i];
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public bool Equals(NativeArray<T> other) => m_Buffer == other.m_Buffer && m_Offset == other.m_Offset && m_Length == other.m_Length;
        public override bool Equals(object obj) => obj is NativeArray<T> other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(m_Buffer, m_Offset, m_Length);
        public static bool operator ==(NativeArray<T> left, NativeArray<T> right) => left.Equals(right);
        public static bool operator !=(NativeArray<T> left, NativeArray<T> right) => !left.Equals(right);
    }
}
