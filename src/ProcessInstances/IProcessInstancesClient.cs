/*
 * Works on process instances: query them, terminate one by its id, or retry one by its id.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PrilaNia.Engine.ProcessInstances.Requests;

namespace PrilaNia.Engine.ProcessInstances
{
    /// <summary>
    /// Queries process instances and terminates or retries one.
    /// </summary>
    public interface IProcessInstancesClient
    {
        Task TerminateProcessInstanceAsync(string processInstanceId, CancellationToken cancellationToken = default);

        /// <summary>
        /// The example calls this with a filter on one instance id, takes the single result and
        /// queries again every 100 ms while its State is Running.
        /// </summary>
        Task<IReadOnlyList<ProcessInstance>> QueryAsync(Action<QueryProcessInstancesOptions> configureQuery, CancellationToken cancellationToken = default);

        Task RetryProcessInstanceAsync(string processInstanceId, CancellationToken cancellationToken = default);
    }
}
