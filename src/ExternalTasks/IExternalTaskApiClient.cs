/*
 * Defines the calls a worker makes to the engine for external tasks: fetch and lock the tasks that
 * match a specification, extend the lock while a handler is still working, and report the result
 * of a finished task.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PrilaNia.Engine.ExternalTasks.Requests;

namespace PrilaNia.Engine.ExternalTasks
{
    /// <summary>
    /// Fetches and locks external tasks, extends their locks and finishes them.
    /// </summary>
    public interface IExternalTaskApiClient
    {
        /// <summary>
        /// When omitted, maxTasksToFetch is one, and both the long polling duration and the lock
        /// duration are TimeSpan.Zero.
        /// </summary>
        Task<IReadOnlyList<ExternalTask>> FetchAndLockAsync(
            string workerId,
            ExternalTaskSpecification taskSpecification,
            int maxTasksToFetch = 1,
            TimeSpan longPollingDuration = new TimeSpan(),
            TimeSpan lockDuration = new TimeSpan(),
            CancellationToken stopToken = default);

        Task FinishExternalTaskAsync(ExternalTask externalTask, ExternalTaskResult result);

        /// <summary>
        /// When omitted, additionalDuration is TimeSpan.Zero.
        /// </summary>
        Task ExtendLockAsync(ExternalTask externalTask, TimeSpan additionalDuration = new TimeSpan(), CancellationToken cancellationToken = default);
    }
}
