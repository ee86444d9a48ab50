/*
 * Checks that an LOSCell packs its type into the low four bits of one byte and its height level
 * into the high four, and how a world height maps onto a level.
 */
using meldefen.Mapping;
using Xunit;

namespace meldefen.Tests
{
    public class LOSCellTests
    {
        [Fact]
        public void TypeAndHeightLevelShareOneByte()
        {
            var cell = new LOSCell { cellType = 3, heightLevel = 2 };
            var read = new LOSCell();
            read.ApplyByte(cell.ToByte());

            Assert.Equal(3, read.cellType);
            Assert.Equal(2, read.heightLevel);
        }

        [Fact]
        public void HeightMaskCountsFiveUnitsALevelAndLeavesTheTypeAlone()
        {
            var cell = new LOSCell();
            // 12 units at five units a level give level 2, shifted into the high nibble, and
            // OR-ing in 4 sets the type without touching the height.
            cell.ApplyByte((byte)(LOSCell.GetHeightByteMask(12f) | 4));

            Assert.Equal(2, cell.heightLevel);
            Assert.Equal(4, cell.cellType);
            // Heights are clamped: a negative height gives level 0, and a very large one gives the
            // top level 15, shifted left by four bits.
            Assert.Equal(0, LOSCell.GetHeightByteMask(-3f));
            Assert.Equal(15 << 4, LOSCell.GetHeightByteMask(1000f));
        }
    }
}
