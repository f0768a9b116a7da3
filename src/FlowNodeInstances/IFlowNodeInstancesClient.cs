/*
 * Reads the flow node instances that match a query, which the caller sets up on a
 * QueryFlowNodeInstancesOptions inside the configureQuery callback.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PrilaNia.Engine.FlowNodeInstances.Requests;

namespace PrilaNia.Engine.FlowNodeInstances
{
    /// <summary>
    /// Queries flow node instances.
    /// </summary>
    public interface IFlowNodeInstancesClient
    {
        Task<IReadOnlyList<FlowNodeInstance>> QueryAsync(Action<QueryFlowNodeInstancesOptions> configureQuery, CancellationToken cancellationToken = default);
    }
}
