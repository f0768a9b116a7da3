/*
 * Sends three external task operations to the engine: fetch-and-lock, finish, and lock extension.
 * Each method fills in defaults for zero durations and builds a request object. It then reads the
 * current identity from the accessor on every call and hands both to the shared API client, so an
 * identity change applies from the next request on.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PrilaNia.Engine.ApiClient;
using PrilaNia.Engine.ExternalTasks.Requests;
using PrilaNia.Engine.Identities;

namespace PrilaNia.Engine.ExternalTasks
{
    public sealed class ExternalTaskApiClient : IExternalTaskApiClient
    {
		private readonly IApiClient apiClient;
		private readonly IIdentityAccessor identityAccessor;

		public ExternalTaskApiClient(IApiClient apiClient, IIdentityAccessor identityAccessor)
		{
			this.apiClient = apiClient;
			this.identityAccessor = identityAccessor;
		}

		public async Task<IReadOnlyList<ExternalTask>> FetchAndLockAsync(
			string workerId,
			ExternalTaskSpecification taskSpecification,
			int maxTasksToFetch = 1,
			TimeSpan longPollingDuration = new TimeSpan(),
			TimeSpan lockDuration = new TimeSpan(),
			CancellationToken stopToken = default
		)
		{
			// Zero means no duration was given, and it is also the parameter default. Long polling
			// then lasts 60 seconds and the lock 15 seconds.
			var actualLongPollingDuration = longPollingDuration == TimeSpan.Zero ? TimeSpan.FromSeconds(60) : longPollingDuration;
			var actualLockDuration = lockDuration == TimeSpan.Zero ? TimeSpan.FromSeconds(15) : lockDuration;
			var request = new FetchAndLockRequest(
				workerId,
				taskSpecification,
				maxTasksToFetch,
				actualLongPollingDuration,
				actualLockDuration,
				stopToken
			);
			IIdentity identity = identityAccessor.Identity;
			// The stop token travels only inside the request object; it is not passed to SendAsync
			// on its own.
			return await apiClient.SendAsync<IReadOnlyList<ExternalTask>>(identity, request);
		}

		public async Task FinishExternalTaskAsync(ExternalTask externalTask, ExternalTaskResult result)
		{
			var request = new FinishExternalTaskRequest(externalTask, result);
			IIdentity identity = identityAccessor.Identity;
			await apiClient.SendAsync<NoPayload>(identity, request);
        }
		
		public async Task ExtendLockAsync(
			ExternalTask externalTask,
			TimeSpan additionalDuration = new TimeSpan(),
			CancellationToken cancellationToken = default
		)
		{
			// A zero extension, including the omitted default, becomes 15 seconds. The dispatcher
			// passes its configured LockDuration here, so a zero setting also ends up as 15
			// seconds.
			var actualAdditionalDuration = additionalDuration == TimeSpan.Zero ? TimeSpan.FromSeconds(15) : additionalDuration;
			var request = new ExtendLockRequest(externalTask, actualAdditionalDuration, cancellationToken);
			IIdentity identity = identityAccessor.Identity;
			await apiClient.SendAsync<NoPayload>(identity, request);
        }
    }
}
