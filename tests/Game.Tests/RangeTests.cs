/*
 * Pins the edge rules of FloatRange and IntRange.
 */
using Xunit;

namespace meldefen.Tests
{
    public class RangeTests
    {
        [Fact]
        public void AFloatRangeLeavesItsCeilingOutAndAnIntRangeTakesItIn()
        {
            var range = new FloatRange(2, 10);
            Assert.True(range.IsInRange(2));
            Assert.False(range.IsInRange(10));
            Assert.True(new IntRange(2, 4).Contains(4));
            Assert.Equal(1f, range.DistanceTo(3));
            // 6 is 4 from both edges, and the tie goes to the ceiling.
            Assert.Equal(10f, range.ClosestEdge(6));
            // A negative scale factor is rejected with an exception.
            Assert.Throws<System.Exception>(() => range * -1);
        }
    }
}
