/*
 * Runs flow node instance queries. The caller's callback fills a fresh options object, and its
 * criteria and paging become a request that is sent under the current identity. A missing list in
 * the response comes back as an empty one.
 */
using PrilaNia.Engine.ApiClient;
using PrilaNia.Engine.FlowNodeInstances.Requests;
using PrilaNia.Engine.Identities;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PrilaNia.Engine.FlowNodeInstances
{
    public sealed class FlowNodeInstancesClient : IFlowNodeInstancesClient
    {
        private readonly IApiClient apiClient;
        private readonly IIdentityAccessor identityAccessor;

        public FlowNodeInstancesClient(IApiClient apiClient, IIdentityAccessor identityAccessor = null)
        {
            this.apiClient = apiClient;
            // Without an accessor, requests go out under AnonymousIdentityAccessor.Default.
            this.identityAccessor = identityAccessor ?? AnonymousIdentityAccessor.Default;
        }

        public async Task<IReadOnlyList<FlowNodeInstance>> QueryAsync(Action<QueryFlowNodeInstancesOptions> configureQuery, CancellationToken cancellationToken = default)
        {
            var queryOptions = new QueryFlowNodeInstancesOptions();
            // A null callback is allowed and leaves the defaults of no criteria and Unrestricted
            // paging.
            configureQuery?.Invoke(queryOptions);

            var request = new QueryFlowNodeInstancesRequest(
                 queryOptions.Criteria,
                 queryOptions.Paging)
            {
                StopToken = cancellationToken
            };

            // The identity is read on each call rather than once at construction.
            var identity = identityAccessor.Identity;
            var response = await apiClient.SendAsync(identity, request).ConfigureAwait(false);
            return response.FlowNodeInstances ?? ArraySegment<FlowNodeInstance>.Empty;
        }
    }
}
