// Stand-in for Unity.Collections.LowLevel.Unsafe.UnsafeUtility: sizes and unmanaged memory from the
// .NET runtime.
using System;
using System.Runtime.InteropServices;

namespace Unity.Collections.LowLevel.Unsafe
{
    public static unsafe partial class UnsafeUtility
    {
        public static int SizeOf<T>() where T : struct => System.Runtime.CompilerServices.Unsafe.SizeOf<T>();
        public static int SizeOf(Type type) => Marshal.SizeOf(type);
        public static int AlignOf<T>() where T : struct => Math.Max(1, Math.Min(SizeOf<T>(), 16));

        /// <summary>
        /// The allocator is ignored here and the block always comes from the runtime's aligned
        /// heap, while Unity uses it to choose the allocation's pool and lifetime.
        /// </summary>
        public static void* Malloc(long size, int alignment, Allocator allocator)
            => NativeMemory.AlignedAlloc((nuint)size, (nuint)alignment);
        public static void Free(void* memory, Allocator allocator) => NativeMemory.AlignedFree(memory);
        public static void MemCpy(void* destination, void* source, long size)
            => Buffer.MemoryCopy(source, destination, size, size);
        public static void MemClear(void* destination, long size) => NativeMemory.Clear(destination, (nuint)size);
    }
}
