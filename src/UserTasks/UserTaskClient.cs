using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PrilaNia.Engine.ApiClient;
using PrilaNia.Engine.Identities;
using PrilaNia.Engine.UserTasks.Requests;

namespace PrilaNia.Engine.UserTasks
{
    /// <summary>
    /// Client for querying and processing user tasks.
    /// </summary>
    /// <example>
    /// This example will retrieve all currently pending user tasks.
    /// <code>
    /// using PrilaNia.Engine;
    /// using PrilaNia.Engine.UserTasks;
    ///
    /// // Path to the PrilaNia Engine, for example: "http://localhost:42100/"
    /// var engineAddress = ...;
    /// var identityAccessor = new AnonymousIdentityAccessor(); // We don't want to check any permissions
    ///
    /// var userTaskClient = ClientFactory.CreateUserTaskClient(engineAddress, identityAccessor);
    /// var pendingUserTasks = await userTaskClient.QueryAsync(x => {
    ///     // Only pending user tasks
    ///     x.FilterByState(UserTaskState.Suspended);
    /// });
    /// </code>
    /// </example>
    public sealed class UserTaskClient : IUserTaskClient
    {
        /// <summary>
        /// Requests are sent through this shared API client. This class does not dispose it.
        /// </summary>
        private readonly ApiClient.IApiClient apiClient;
        private readonly Identities.IIdentityAccessor identityAccessor;

        /// <summary>
        /// Creates a new instance of the <see cref="UserTaskClient"/>.
        /// </summary>
        [Obsolete("Constructor is retired in favor of ClientFactory.CreateUserTaskClient and is subject to deletion.")]
        public UserTaskClient(Uri addressOfPrilaNiaEngine, IIdentityAccessor? identityAccessor = null)
            : this(ClientFactory.Create(addressOfPrilaNiaEngine), identityAccessor)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="UserTaskClient"/>.
        /// </summary>
        public UserTaskClient(ApiClient.IApiClient apiClient, Identities.IIdentityAccessor? identityAccessor = null)
        {
            // When no accessor is given, the shared anonymous accessor is used.
            this.identityAccessor = identityAccessor ?? AnonymousIdentityAccessor.Default;
            this.apiClient = apiClient;
        }

        /// <inheritdoc/>
        /// <summary>
        /// Returns all user tasks that where matched by the criteria specified in the <paramref name="configureQuery"/> action, along
        /// with the total amount of user tasks that match the criteria. By default, it will return all user tasks that match the criteria.
        /// </summary>
        public async Task<IReadOnlyList<UserTask>> QueryAsync(Action<QueryUserTasksOptions>? configureQuery, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A fresh options object is created for each call, so criteria never carry over
            // between queries.
            var queryOptions = new QueryUserTasksOptions();
            // A null configuration yields an unfiltered query with unrestricted paging.
            configureQuery?.Invoke(queryOptions);

            // The cancellation token travels with the request object instead of as a SendAsync
            // argument.
            var request = new QueryUserTasksRequest(queryOptions.Criteria, queryOptions.Paging)
            {
                StopToken = cancellationToken
            };

            var result = await apiClient.SendAsync(identityAccessor.Identity, request);
            // A response without a task list becomes an empty list, so callers never receive null.
            return result.UserTasks ?? Array.Empty<UserTask>();
        }

        /// <inheritdoc/>
        /// <summary>
        /// Finishes an user task with the given finish request.
        /// </summary>
        /// <returns>Returns a <see cref="Task"/> object that represents the finish operation request.</returns>
        public async Task FinishUserTaskAsync(UserTask userTask, UserTaskResult result, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only the instance id is used, and it is asserted non-null. A missing id fails later,
            // in the request validation.
            var request = new FinishUserTaskRequest(userTask.FlowNodeInstanceId!, result)
            {
                StopToken = cancellationToken
            };

            await apiClient.SendAsync<NoPayload>(identityAccessor.Identity, request);
        }

        /// <inheritdoc/>
        /// <summary>
        /// Finishes an user task with the given finish request.
        /// </summary>
        /// <returns>Returns a <see cref="Task"/> object that represents the finish operation request.</returns>
        public async Task FinishUserTaskAsync(string flowNodeInstanceId, UserTaskResult result, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Sends a PUT to the finish endpoint for this instance. The response body is ignored.
            var request = new FinishUserTaskRequest(flowNodeInstanceId, result)
            {
                StopToken = cancellationToken
            };

            await apiClient.SendAsync<NoPayload>(identityAccessor.Identity, request);
        }

        /// <inheritdoc/>
        /// <summary>
        /// Subscribes for pending user tasks and passes them to the given callback.
        /// </summary>
        /// <returns>Returns a <see cref="Subscription"/> object that represents the running subscription.</returns>
        public ISubscription SubscribeForPendingUserTask(OnUserTasksWaitingCallback callback, SubscriptionSettings? subscriptionSettings = null, CancellationToken cancellationToken = default)
        {
            // With no settings, polling defaults to suspended tasks every two seconds.
            var actualSettings = subscriptionSettings ?? new SubscriptionSettings();
            // A zero or negative interval is rejected, because it would make the loop poll
            // continuously.
            if (actualSettings.FetchInterval <= TimeSpan.Zero)
            {
                throw new ArgumentException($"Fetch interval '{actualSettings.FetchInterval}' should be positive.");
            }

            // The subscription queries through this client, so it uses the same identity and API
            // client.
            var subscription = new Subscription(this, callback, actualSettings);

            // Launch as a worker task. Just ignore this warning since it's intended.
            _ = subscription.RunAsync(cancellationToken);

            // The worker task is discarded here. Failures surface only through the subscription,
            // never to this caller.
            return subscription;
        }
    }
}
