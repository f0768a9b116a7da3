/*
 * Per-subscription handle that is returned to subscribers and registered with the dispatcher. It
 * carries the event name, call strategy and settings, and reports the shared Worker's queue
 * counters as its own. Its type parameter is the filter that separates signals from messages with
 * the same name.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PrilaNia.Engine.Events.IntermediateEvents.CallStrategies;

namespace PrilaNia.Engine.Events.IntermediateEvents
{
    internal sealed class WorkerProxy<TIntermediateEventType> : IIntermediateEventWorkerProxy
        where TIntermediateEventType : IntermediateEvent
    {
        private readonly Worker worker;

        public WorkerProxy(
            Worker worker,
            string eventName,
            IWorkerCallStrategy callStrategy,
            WorkerSettings workerSettings)
        {
            this.worker = worker;
            
            EventName = eventName;
            CallStrategy = callStrategy ?? throw new ArgumentNullException(nameof(callStrategy));
            WorkerSettings = workerSettings ?? throw new ArgumentNullException(nameof(workerSettings));
        }

        /// <inheritdoc />
        public string WorkerId => WorkerSettings.WorkerId;
        
        /// <inheritdoc />
        public bool IsRunning { get; internal set; }
        
        /// <inheritdoc />
        public int IntermediateEventsInSystem => worker.IntermediateEventsInSystem;
        
        /// <inheritdoc />
        public int IntermediateEventsCapacity => worker.IntermediateEventsCapacity;
        
        /// <inheritdoc />
        public int IntermediateEventsInQueue => worker.IntermediateEventsInQueue;
        
        /// <inheritdoc />
        public int IntermediateEventsInProgress => worker.IntermediateEventsInProgress;
        
        /// <inheritdoc />
        public IWorkerCallStrategy CallStrategy { get; }

        public WorkerSettings WorkerSettings { get; }
        
        public string EventName { get; }

        /// <summary>
        /// Pure type test: a WorkerProxy&lt;Signal&gt; accepts every Signal regardless of its other
        /// fields, since the dispatcher's dictionary has already matched the name.
        /// </summary>
        public bool CanHandle(IntermediateEvent intermediateEvent)
        {
            return intermediateEvent is TIntermediateEventType;
        }

        /// <inheritdoc />
        public Task StartAsync(CancellationToken cancellationToken = default)
        {
            // Only sets this proxy's own flag; neither this nor Stop touches the shared Worker,
            // and Dispatch does not consult it.
            IsRunning = true;
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public void Stop()
        {
            IsRunning = false;
        }
    }
}
