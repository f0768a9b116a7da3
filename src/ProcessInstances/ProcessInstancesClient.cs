/*
 * Sends terminate, retry and query calls for process instances. Each method wraps its arguments in
 * a request object, sets the caller's cancellation token as that request's StopToken, reads the
 * current identity from the accessor and passes both to the shared API client. Query first lets
 * the caller fill a fresh options object, then sends its criteria and paging.
 */
using PrilaNia.Engine.ApiClient;
using PrilaNia.Engine.ProcessInstances.Requests;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PrilaNia.Engine.ProcessInstances
{
    public class ProcessInstancesClient : IProcessInstancesClient
    {
        private readonly Identities.IIdentityAccessor identityAccessor;
        private readonly IApiClient apiClient;

        public ProcessInstancesClient(IApiClient apiClient, Identities.IIdentityAccessor identityAccessor)
        {
            this.apiClient = apiClient;
            this.identityAccessor = identityAccessor;
		}

		public async Task TerminateProcessInstanceAsync(string processInstanceId, CancellationToken cancellationToken = default)
		{
			var request = new TerminateProcessInstanceRequest(processInstanceId)
			{
				StopToken = cancellationToken
			};

			// Read on every call rather than once in the constructor, so an identity change
			// between calls applies to the next request.
			var identity = identityAccessor.Identity;
			await apiClient.SendAsync<NoPayload>(identity, request);
		}

		public async Task<IReadOnlyList<ProcessInstance>> QueryAsync(Action<QueryProcessInstancesOptions> configureQuery, CancellationToken cancellationToken = default)
		{
			var options = new QueryProcessInstancesOptions();
			// A null delegate is allowed and leaves no filters and unrestricted paging.
			configureQuery?.Invoke(options);

			var request = new QueryProcessInstancesRequest(options.Criteria, options.Paging)
			{
				StopToken = cancellationToken
			};

			var identity = identityAccessor.Identity;
			var response = await apiClient.SendAsync<QueryProcessInstancesResponse>(identity, request);

			// If the response's list came back null, callers get an empty list instead of null.
			return response.ProcessInstances ?? Array.Empty<ProcessInstance>();
		}

        public async Task RetryProcessInstanceAsync(string processInstanceId, CancellationToken cancellationToken = default)
        {
            var request = new RetryProcessInstanceRequest(processInstanceId)
            {
                StopToken = cancellationToken
            };

            var identity = identityAccessor.Identity;
            await apiClient.SendAsync<NoPayload>(identity, request);
        }
    }
}
