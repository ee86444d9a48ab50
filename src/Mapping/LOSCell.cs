namespace meldefen.Mapping
{
    /// <summary>
    /// One cell of the line-of-sight map packed in a byte: the cell type in the low four bits and
    /// the height level (five units a level) in the high four bits.
    /// </summary>
    public struct LOSCell
    {
        public const float LevelHeight = 5f;

        public int cellType;
        public int heightLevel;

        public byte ToByte()
        {
            return (byte)(((heightLevel & 0b1111) << 4) | (cellType & 0b1111));
        }

        public void ApplyByte(byte value)
        {
            cellType = value & 0b0000_1111;
            heightLevel = (value & 0b1111_0000) >> 4;
        }

        public static byte GetHeightByteMask(float y)
        {
            int level = UnityEngine.Mathf.Clamp((int)(y / LevelHeight), 0, 0b1111);
            return (byte)(level << 4);
        }
    }
}
