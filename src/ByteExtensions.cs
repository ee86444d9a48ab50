/*
 * Bit helpers on a byte that return a changed copy rather than altering the value.
 */
using UnityEngine;

public static class ByteExtensions {
    public static string ToBitString(this byte byteVal) {
        // Pads to eight digits, e.g. 5 gives 00000101.
        return System.Convert.ToString(byteVal, 2).PadLeft(8, '0');
    }
    
    public static byte SetBit(this byte byteVal, int offset) {
        // An offset of 8 or more sets a bit above the byte, which the cast drops, so the value
        // comes back unchanged.
        var flag = 1 << offset;
        return (byte)(byteVal | flag);
    }

    public static byte ResetBit(this byte byteVal, int offset) {
        var flag = 1 << offset;
        return (byte)(byteVal & ~flag);
    }
    
    public static byte SetValue(this byte byteVal, int offset, bool doSet) {
        if (doSet) return byteVal.SetBit(offset);
        return byteVal.ResetBit(offset);
    }
}
