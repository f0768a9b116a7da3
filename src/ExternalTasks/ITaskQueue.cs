using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PrilaNia.Engine.ExternalTasks
{
    /// <summary>
    /// Holds the fetched tasks of a worker until a handler takes them, and counts its free slots.
    /// </summary>
    internal interface ITaskQueue
    {
        int MaximumTasksInSystem { get; }

        int TasksInSystem { get; }

        int TasksToFetch { get; }

        int TasksInQueue { get; }

        int TasksInProgress { get; }

        Task WaitForSpaceAsync(CancellationToken stopWorking);

        Task EnqueueAsync(IEnumerable<ExternalTask> tasks, CancellationToken stopWorking);

        Task<ExternalTask> DequeueAsync(CancellationToken stopWorking);

        void NotifyWorkerDone(ExternalTask task);

        void DrainQueue();
    }
}
