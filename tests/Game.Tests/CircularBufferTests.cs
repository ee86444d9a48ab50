/*
 * Checks that a CircularBuffer of two slots drops its oldest item when a third is added, so its
 * items array then holds 3 and 2.
 */
using Xunit;

namespace meldefen.Tests
{
    public class CircularBufferTests
    {
        [Fact]
        public void AddPushesTheOldestItemOut()
        {
            var buffer = new CircularBuffer<int>(2);
            buffer.Add(1);
            buffer.Add(2);
            buffer.Add(3);
            Assert.Equal(new[] { 3, 2 }, buffer.items);
        }
    }
}
