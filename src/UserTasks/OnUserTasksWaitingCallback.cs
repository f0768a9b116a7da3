using System.Collections.Generic;

namespace PrilaNia.Engine.UserTasks
{
    /// <summary>
    /// Receives the user tasks that a subscription's query found.
    /// </summary>
    public delegate void OnUserTasksWaitingCallback(IReadOnlyList<UserTask> userTasks);
}
