/*
 * Works with user tasks: query them, finish one either by its UserTask or by its flow node
 * instance id, and subscribe a callback that receives pending tasks.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PrilaNia.Engine.UserTasks.Requests;

namespace PrilaNia.Engine.UserTasks
{
    /// <summary>
    /// Finds user tasks, finishes them and subscribes for pending ones.
    /// </summary>
    public interface IUserTaskClient
    {
        /// <summary>
        /// configureQuery may be null; the example filters on one instance id and the Suspended
        /// state, then calls Single, which throws unless exactly one task comes back.
        /// </summary>
        Task<IReadOnlyList<UserTask>> QueryAsync(Action<QueryUserTasksOptions>? configureQuery, CancellationToken cancellationToken = default);

        Task FinishUserTaskAsync(UserTask userTask, UserTaskResult result, CancellationToken cancellationToken = default);

        /// <summary>
        /// Finishes a task by its flow node instance id when no UserTask object is at hand.
        /// </summary>
        Task FinishUserTaskAsync(string flowNodeInstanceId, UserTaskResult result, CancellationToken cancellationToken = default);

        ISubscription SubscribeForPendingUserTask(OnUserTasksWaitingCallback callback, SubscriptionSettings? subscriptionSettings = null, CancellationToken cancellationToken = default);
    }
}
