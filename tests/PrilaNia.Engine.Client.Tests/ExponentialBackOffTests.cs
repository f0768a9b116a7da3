/*
 * Checks the exponential back-off's delay sequence. Delays grow strictly at first, and no later
 * delay goes above the maximum passed to the constructor. After many calls the delay sits exactly
 * at that maximum. Clearing the tracked attempts makes the next delay equal the very first one
 * again.
 */
using System;
using PrilaNia.Engine.BackOff;
using Xunit;

namespace PrilaNia.Engine.Tests
{
    public class ExponentialBackOffTests
    {
        [Fact]
        public void DelayGrowsUpToTheMaximumAndStartsSmallAgainAfterAClear()
        {
            var backOff = new ExponentialBackOff(TimeSpan.FromSeconds(5));

            var first = backOff.GetNextDelay();
            var second = backOff.GetNextDelay();
            var third = backOff.GetNextDelay();
            Assert.True(second > first);
            Assert.True(third > second);

            for (var i = 0; i < 100; i++)
            {
                Assert.True(backOff.GetNextDelay() <= TimeSpan.FromSeconds(5));
            }
            // The hundred extra calls are expected to have pushed the delay up to the cap, so this
            // asserts equality rather than only an upper bound.
            Assert.Equal(TimeSpan.FromSeconds(5), backOff.GetNextDelay());

            backOff.ClearTrackedAttempts();
            Assert.Equal(first, backOff.GetNextDelay());
        }
    }
}
