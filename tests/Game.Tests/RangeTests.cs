using Xunit;

namespace meldefen.Tests
{
    public class RangeTests
    {
        [Fact]
        public void FloatRangeIsHalfOpenAndMeasuresToTheNearerEdge()
        {
            var range = new FloatRange(2, 10);
            Assert.True(range.IsInRange(2));
            Assert.False(range.IsInRange(10));
            Assert.Equal(1f, range.DistanceTo(3));
            Assert.Equal(10f, range.ClosestEdge(6));
            Assert.Equal(0.25f, range.InverseLerp(4));
            Assert.Throws<System.Exception>(() => range * -1);
        }

        [Fact]
        public void IntRangeContainsBothEnds()
        {
            var range = new IntRange(2, 4);
            Assert.True(range.Contains(2) && range.Contains(4));
            Assert.False(range.Contains(5));
            Assert.Equal(2, range.ClosestEdge(1));
        }
    }
}
