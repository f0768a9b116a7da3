using System;

namespace PrilaNia.Engine.BackOff
{
    /// <summary>
    /// Doubles the delay with each tracked attempt, starting at one second, and never waits longer
    /// than the maximum.
    /// </summary>
    public sealed class ExponentialBackOff : IBackOff
    {
        private static readonly TimeSpan InitialDelay = TimeSpan.FromSeconds(1);

        private readonly TimeSpan maximum;
        private int trackedAttempts;

        public ExponentialBackOff(TimeSpan maximum)
        {
            this.maximum = maximum;
        }

        public TimeSpan GetNextDelay()
        {
            // The exponent is capped, so the doubling cannot overflow however many attempts fail.
            var exponent = Math.Min(trackedAttempts, 30);
            trackedAttempts++;

            var delay = TimeSpan.FromTicks(InitialDelay.Ticks * (1L << exponent));
            return delay < maximum ? delay : maximum;
        }

        public void ClearTrackedAttempts()
        {
            trackedAttempts = 0;
        }
    }
}
