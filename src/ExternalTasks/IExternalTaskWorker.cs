using System.Threading;
using System.Threading.Tasks;

namespace PrilaNia.Engine.ExternalTasks
{
    /// <summary>
    /// A worker that fetches and handles the tasks of one topic until it is stopped.
    /// </summary>
    public interface IExternalTaskWorker
    {
        string WorkerId { get; }

        bool IsRunning { get; }

        int TasksInSystem { get; }

        int TaskCapacity { get; }

        int TasksInQueue { get; }

        int TasksInProgress { get; }

        bool IsHealthy { get; }

        Task StartAsync(CancellationToken cancellationToken = default);

        void Stop();
    }
}
