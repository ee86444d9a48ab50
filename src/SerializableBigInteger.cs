using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// A surrogate for the BigInteger structure which makes it serializable by the Unity serializer.
/// </summary>
[System.Serializable]
[StructLayout(LayoutKind.Explicit)]
public struct SerializableBigInteger
{
    /// <summary>
    /// Mirror structure to hold the serializable version of the BigInteger.
    /// </summary>
    [System.Serializable]
#pragma warning disable 0169
    struct RawBigInteger
    {
        /// <summary>
        /// Sign then Bits must stay in this order and keep these types, because this struct is read
        /// through the same memory as the BigInteger field at offset 0.
        /// </summary>
        public int Sign;
        public uint[] Bits;
    }
#pragma warning restore 0169

    /// <summary>
    /// The unserializable BigInteger instance, for actually manipulating.
    /// </summary>
    [FieldOffset(0)]
    public System.Numerics.BigInteger BigInteger;

    /// <summary>
    /// The 'raw' serializable instance.
    /// </summary>
    [FieldOffset(0)]
    [UnityEngine.SerializeField]
    RawBigInteger raw;
}
