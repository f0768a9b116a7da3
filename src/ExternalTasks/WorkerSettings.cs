using System;
using PrilaNia.Engine.Configuration;

namespace PrilaNia.Engine.ExternalTasks
{
    /// <summary>
    /// Options for one worker. Validate checks the limits between them.
    /// </summary>
    public class WorkerSettings : IValidatable
    {
        public WorkerOperatingMode OperatingMode { get; set; }

        /// <summary>
        /// The default ID is created once per process, so every worker that keeps it shares the
        /// same ID.
        /// </summary>
        public string WorkerId { get; set; } = DefaultWorkerId;

        /// <summary>
        /// Gets or sets the number of tasks that are simultaneously running.
        /// </summary>
        public int MaxParallelWorkerCount { get; set; } = 1;

        /// <summary>
        /// Gets or sets a value indicating whether the payload in
        /// logged exceptions shall be suppressed.
        /// </summary>
        public bool HasSensitivePayload { get; set; } = false;

        /// <summary>
        /// Specify the maximum duration the ATLAS engine will wait until a long polling request is answered with tasks or an empty response.
        /// This value must be positive. The default value is 30 seconds.
        /// Values are rounded down to milliseconds and cannot cause an overflow during conversion to milliseconds - worst case is 24 days.
        /// </summary>
        public TimeSpan LongPollingDuration { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Specify the duration must be greater than or equal to 5 seconds. The default value is 100 seconds.
        /// Values are rounded down to milliseconds and cannot cause an overflow during conversion to milliseconds - worst case is 24 days.
        /// </summary>
        public TimeSpan LockDuration { get; set; } = TimeSpan.FromSeconds(100);

        /// <summary>
        /// If set to true, then any exception during the lock extension of an external task,
        /// will cause cancellation of the task handler.
        /// </summary>
        public bool CancelTaskHandlerOnLockExtensionError { get; set; } = false;

        public TimeSpan IdleBetweenFetchesDuration { get; set; } = TimeSpan.Zero;

        public TimeSpan BackOffMaximumDuration { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>
        /// The default MaxValue turns off the health timeout and always passes the cycle check
        /// below.
        /// </summary>
        public TimeSpan MaxExpectedFetchCycleDuration { get; set; } = TimeSpan.MaxValue;

        public void Validate()
        {
            if (LongPollingDuration <= TimeSpan.Zero)
                throw new ArgumentException($"Long polling duration '{LongPollingDuration}' should be positive.");

            if (LockDuration < MinimumLockDuration)
                throw new ArgumentException($"Lock duration '{LockDuration}' must be at least {MinimumLockDuration.TotalSeconds} seconds.");

            if (BackOffMaximumDuration <= TimeSpan.Zero)
                throw new ArgumentException($"Max. back-off duration '{BackOffMaximumDuration}' should be positive.");

            if (IdleBetweenFetchesDuration < TimeSpan.Zero)
                throw new ArgumentException($"Idle duration '{IdleBetweenFetchesDuration}' should not be negative.");

            if (MaxParallelWorkerCount <= 0)
                throw new ArgumentException($"Max. worker count '{MaxParallelWorkerCount}' should be positive.");

            if (!Enum.IsDefined(typeof(WorkerOperatingMode), OperatingMode))
                throw new ArgumentException($"Batching mode of value '{OperatingMode}' is undefined.");

            // The longest time one cycle can normally take. With the defaults it is 30 + 30 + 0 =
            // 60 seconds, so a configured value has to be above that.
            var theoreticalFetchCycleMax = LongPollingDuration + BackOffMaximumDuration + IdleBetweenFetchesDuration;

            if (MaxExpectedFetchCycleDuration <= theoreticalFetchCycleMax)
                throw new ArgumentException(
                    $"Max. expected fetch cycle duration '{MaxExpectedFetchCycleDuration}' " +
                    $"should be greater than '{theoreticalFetchCycleMax}' (LongPollingDuration + BackOffMaximumDuration + IdleBetweenFetchesDuration).");
        }

        private static readonly string DefaultWorkerId = Guid.NewGuid().ToString("D");

        private static readonly TimeSpan MinimumLockDuration = TimeSpan.FromSeconds(5);
    }
}
