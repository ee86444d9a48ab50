/*
 * Holds a single int in unmanaged memory for counting inside jobs. The constructor allocates it
 * with the given allocator and sets it to zero. The Concurrent view copies the same pointer and
 * adds atomically, so the owner reads the combined total through Count.
 */
using UnityEngine;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Collections;

namespace meldefen {
    [NativeContainer]
    public unsafe struct NativeCounter {
        [NativeContainer]
        [NativeContainerIsAtomicWriteOnly]
        public struct Concurrent {
            [NativeDisableUnsafePtrRestriction]
            int* m_Counter;

            public static implicit operator Concurrent(NativeCounter cnt) {
                
                return new Concurrent { m_Counter = cnt.m_Counter };
            }

            public void Increment() {
                System.Threading.Interlocked.Increment(ref *m_Counter);
            }
        }

        [NativeDisableUnsafePtrRestriction]
        int* m_Counter;
        Allocator m_AllocatorLabel;

        public NativeCounter(Allocator label) {
            m_AllocatorLabel = label;
            m_Counter = (int*)UnsafeUtility.Malloc(UnsafeUtility.SizeOf<int>(), UnsafeUtility.AlignOf<int>(), label);
            Count = 0;
        }

        /// <summary>
        /// This increment is not atomic; use Concurrent when several threads add at once.
        /// </summary>
        public void Increment() {
            (*m_Counter)++;
        }

        public int Count {
            get => *m_Counter;
            set => *m_Counter = value;
        }

        public bool IsCreated => m_Counter != null;

        /// <summary>
        /// Only this copy's pointer is nulled, so IsCreated turns false here alone.
        /// </summary>
        public void Dispose() {
            UnsafeUtility.Free(m_Counter, m_AllocatorLabel);
            m_Counter = null;
        }
    }
}
