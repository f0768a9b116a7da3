using System;
using PrilaNia.Engine.UserTasks.Requests;

namespace PrilaNia.Engine.UserTasks
{
    /// <summary>
    /// Settings for the <see cref="IUserTaskClient.SubscribeForPendingUserTask"/> method.
    /// </summary>
    public sealed class SubscriptionSettings
    {
        /// <summary>
        /// Only fetch all user tasks which are currently pending once and do not subscribe for new items.
        /// </summary>
        public bool SubscribeOnce { get; set; } = false;

        /// <summary>
        /// Method to configure which user tasks should be listened on. Default is to listen for suspended user tasks.
        /// </summary>
        public Action<QueryUserTasksOptions> ConfigureQuery { get; set; } = (p =>
        {
            // By default only suspended tasks are fetched, which are the ones waiting for a user.
            p.FilterByState(UserTaskState.Suspended);
        });

        /// <summary>
        /// Interval in which the callback endpoint is called.
        /// </summary>
        public TimeSpan FetchInterval { get; set; } = TimeSpan.FromSeconds(2);
    }
}
