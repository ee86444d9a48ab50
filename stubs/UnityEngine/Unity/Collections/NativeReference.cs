// Stand-in for Unity.Collections.NativeReference<T>: one value in a managed box, shared by copies.
using System;

namespace Unity.Collections
{
    public partial struct NativeReference<T> : IDisposable where T : struct
    {
        T[] m_Box;

        public NativeReference(Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory) { m_Box = new T[1]; }
        public NativeReference(T value, Allocator allocator) { m_Box = new T[] { value }; }

        public T Value
        {
            get
            {
                if (m_Box == null) throw new ObjectDisposedException("The NativeReference has been deallocated");
                return m_Box[0];
            }
            set
            {
                if (m_Box == null) throw new ObjectDisposedException("The NativeReference has been deallocated");
                m_Box[0] = value;
            }
        }

        public bool IsCreated => m_Box != null;

        public void Dispose()
        {
            if (m_Box == null) throw new ObjectDisposedException("The NativeReference has already been deallocated");
            m_Box = null;
        }
        /// <summary>
        /// Disposes at once and returns inputDeps unchanged, where Unity schedules a disposal job
        /// that runs after inputDeps.
        /// </summary>
        public Jobs.JobHandle Dispose(Jobs.JobHandle inputDeps)
        {
            Dispose();
            return inputDeps;
        }
    }
}
