/*
 * Checks MBTimer and RTTimer: countdown speed, progress, and how many times TimerElapsed fires.
 */
using Xunit;

namespace meldefen.Tests
{
    public class TimerTests
    {
        [Fact]
        public void ATimerRunsAtItsScaleAndFiresOnce()
        {
            var timer = new MBTimer(3, 2);
            int fired = 0;
            timer.TimerElapsed += () => fired++;
            // With a scale of 2, one unit of time takes 2 off 3, leaving 1. That is 2/3 of the way
            // through.
            timer.Update(1, 0);
            Assert.Equal(1f, timer.timeLeft);
            Assert.Equal(2f / 3, timer.relativeTime, 4);
            timer.Update(1, 0);
            // The last update passes zero, but the event still fires only once.
            timer.Update(1, 0);
            Assert.True(timer.isDone);
            Assert.Equal(1, fired);

            var realTime = new RTTimer(1) { autoRestart = true };
            realTime.TimerElapsed += () => fired++;
            // The RTTimer advances by the second argument, 1. That fires once, and autoRestart
            // keeps the timer from finishing.
            realTime.Update(5, 1);
            Assert.Equal(2, fired);
            Assert.False(realTime.isDone);
        }
    }
}
