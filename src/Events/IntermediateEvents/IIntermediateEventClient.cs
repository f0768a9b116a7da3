/*
 * Subscribes workers to signal or message intermediate throw events by name, and the client is
 * disposable.
 */
using System;
using PrilaNia.Engine.Events.IntermediateEvents.CallStrategies;

namespace PrilaNia.Engine.Events.IntermediateEvents
{
    internal interface IIntermediateEventClient : IDisposable
    {
        /// <summary>
        /// The selector receives a CallStrategySelector and returns the worker's call strategy;
        /// workerSettings may be left null.
        /// </summary>
        IIntermediateEventWorker SubscribeToSignalIntermediateThrowEvent(
            string signalName,
            Func<CallStrategySelector, IWorkerCallStrategy> callStrategySelector,
            WorkerSettings workerSettings = null);

        IIntermediateEventWorker SubscribeToMessageIntermediateThrowEvent(
            string eventName,
            Func<CallStrategySelector, IWorkerCallStrategy> callStrategySelector,
            WorkerSettings workerSettings = null);
    }
}
