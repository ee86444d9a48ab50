using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// A surrogate for the System.Guid structure which makes it serializable by the Unity serializer.
/// </summary>
[System.Serializable]
[StructLayout(LayoutKind.Explicit)]
public struct SerializableGuid
{
    /// <summary>
    /// Mirror structure to hold the serializable version of the Guid.
    /// </summary>
    [System.Serializable]
#pragma warning disable 0169
    struct RawGuid
    {
        /// <summary>
        /// The field order (one int, two shorts, eight bytes) makes up the 16 bytes of a Guid and
        /// must not be reordered or resized.
        /// </summary>
        public int A;
        public short B;
        public short C;
        public byte D;
        public byte E;
        public byte F;
        public byte G;
        public byte H;
        public byte I;
        public byte J;
        public byte K;
    }
#pragma warning restore 0169

    /// <summary>
    /// The unserializable System.Guid instance, for actually manipulating.
    /// </summary>
    [FieldOffset(0)]
    public Guid Guid;

    /// <summary>
    /// The 'raw' serializable instance.
    /// </summary>
    [FieldOffset(0)]
    [UnityEngine.SerializeField]
    RawGuid raw;
}
