using PrilaNia.Engine.Events.IntermediateEvents.CallStrategies;

namespace PrilaNia.Engine.Events.IntermediateEvents
{
    /// <summary>
    /// One subscription: the event name and kind it handles, and how its handler is called.
    /// </summary>
    internal interface IIntermediateEventWorkerProxy : IIntermediateEventWorker
    {
        string EventName { get; }

        IWorkerCallStrategy CallStrategy { get; }

        WorkerSettings WorkerSettings { get; }

        bool CanHandle(IntermediateEvent intermediateEvent);
    }
}
