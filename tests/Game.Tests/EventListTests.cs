/*
 * Checks that a handler which removes itself during Invoke neither stops the handlers after it nor
 * runs again, in an EventList that must grow past its starting size of two.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace meldefen.Tests
{
    public class EventListTests
    {
        [Fact]
        public void AHandlerRemovingItselfDoesNotSkipTheOthersAndTheListGrows()
        {
            var list = new EventList<Action>(2);
            var calls = new List<int>();
            Action first = () => calls.Add(1);
            Action self = null;
            self = () => { calls.Add(2); list -= self; };
            Action third = () => calls.Add(3);
            list += first;
            list += self;
            list += third;

            list.Invoke();
            list.Invoke();

            // Calls are sorted before comparing, so the test does not depend on call order; the
            // trace is 1, 2, 3 on the first Invoke and 1, 3 on the second, and two handlers remain
            // occupied.
            calls.Sort();
            Assert.Equal(new[] { 1, 1, 2, 3, 3 }, calls);
            Assert.Equal(2, list.occupied);
        }
    }
}
