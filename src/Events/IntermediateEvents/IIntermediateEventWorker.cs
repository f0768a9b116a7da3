using System.Threading;
using System.Threading.Tasks;

namespace PrilaNia.Engine.Events.IntermediateEvents
{
    /// <summary>
    /// A worker that receives intermediate events until it is stopped.
    /// </summary>
    internal interface IIntermediateEventWorker
    {
        string WorkerId { get; }

        bool IsRunning { get; }

        int IntermediateEventsInSystem { get; }

        int IntermediateEventsCapacity { get; }

        int IntermediateEventsInQueue { get; }

        int IntermediateEventsInProgress { get; }

        Task StartAsync(CancellationToken cancellationToken = default);

        void Stop();
    }
}
