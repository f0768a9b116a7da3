using System;

namespace PrilaNia.Engine.BackOff
{
    /// <summary>
    /// Tells how long to wait after a failed attempt; a clear starts the count again.
    /// </summary>
    public interface IBackOff
    {
        TimeSpan GetNextDelay();

        void ClearTrackedAttempts();
    }
}
