/*
 * Routes each dequeued intermediate event to the worker proxies registered under its event name.
 * StartConsumingAsync pulls events from the shared IntermediateEventQueue and hands each one to
 * Dispatch. Dispatch runs the matching proxies' call strategies on a thread-pool task without
 * blocking the loop. Every dispatched event, whether handled, unmatched or failing, ends in
 * NotifyWorkerDone, which returns the lease the event took when it was enqueued; that lease limits
 * how many events are in flight.
 */
using PrilaNia.Engine.Events.IntermediateEvents.CallStrategies;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

namespace PrilaNia.Engine.Events.IntermediateEvents
{
    internal sealed class IntermediateEventDispatcher
    {
        /// <summary>
        /// Static, so every dispatcher instance locks on the same object even though each has its
        /// own consumers dictionary.
        /// </summary>
        private static readonly object LockRoot = new object();
        
        private readonly IntermediateEventQueue intermediateEventQueue;
        private readonly ILogger<IntermediateEventDispatcher> logger;
        /// <summary>
        /// Maps an event name to its proxies; signals and messages with the same name share one
        /// list and are told apart by CanHandle.
        /// </summary>
        private readonly Dictionary<string, List<IIntermediateEventWorkerProxy>> consumers;

        public IntermediateEventDispatcher(
            IntermediateEventQueue intermediateEventQueue,
            ILogger<IntermediateEventDispatcher> logger)
        {
            this.intermediateEventQueue = intermediateEventQueue;
            this.logger = logger;
            consumers = new Dictionary<string, List<IIntermediateEventWorkerProxy>>();
        }

        public void Register(IIntermediateEventWorkerProxy workerProxy)
        {
            if (workerProxy == null)
                throw new ArgumentNullException(nameof(workerProxy));

            lock (LockRoot)
            {
                // The same proxy registered twice is added twice and is then called twice per
                // event.
                if (!consumers.ContainsKey(workerProxy.EventName))
                {
                    consumers.Add(workerProxy.EventName, new List<IIntermediateEventWorkerProxy>());
                }

                consumers[workerProxy.EventName].Add(workerProxy);
            }
        }

        public async Task StartConsumingAsync(CancellationToken stopDispatching = default)
        {
            while (!stopDispatching.IsCancellationRequested)
            {
                // When stopped this throws OperationCanceledException, so the loop ends by
                // exception rather than through the while condition.
                var intermediateEvent = await intermediateEventQueue.DequeueAsync(stopDispatching);

                // Not awaited, so the loop goes straight back to the queue; the queue's leases are
                // what bound concurrency.
                Dispatch(intermediateEvent);
            }
        }

        private void Dispatch(IntermediateEvent intermediateEvent)
        {
            // Start to process the worker for a specific event without awaiting it.
            _ = Task.Run(async () =>
            {
                try
                {
                    logger.LogInformation("Dispatching intermediate event '{eventName}'...", intermediateEvent.EventName);

                    // Handlers are read under the lock used by Register and copied, so a
                    // registration during dispatch doesn't change the list being run through.
                    IIntermediateEventWorkerProxy[] eventCoordinators;
                    lock (LockRoot)
                    {
                        if (!consumers.ContainsKey(intermediateEvent.EventName))
                        {
                            logger.LogDebug("No handler for intermediate event '{eventName}' available.",
                                intermediateEvent.EventName);

                            // Returning here still runs the finally below, so the lease is
                            // released even for events nobody subscribed to.
                            return;
                        }

                        eventCoordinators = consumers[intermediateEvent.EventName].ToArray();
                    }

                    foreach (var eventCoordinator in eventCoordinators)
                    {
                        // Filters by event type; for example, a WorkerProxy<Signal> skips a
                        // Message with the same name.
                        if (!eventCoordinator.CanHandle(intermediateEvent))
                        {
                            continue;
                        }

                        if (!eventCoordinator.WorkerSettings.HasSensitivePayload)
                        {
                            logger.LogDebug("Payload for intermediate event '{eventName}' is '{rawPayload}'.",
                                intermediateEvent.EventName,
                                intermediateEvent.Payload.RawPayload);
                        }

                        // Handlers run one after another; if one throws, the rest of the list is
                        // skipped for this event and the error is logged below.
                        await eventCoordinator.CallStrategy.Call(intermediateEvent);
                    }
                }
                catch (Exception ex)
                {
                    // Mostly occurring due to coordinator exceptions.
                    logger.LogError(
                         ex,
                         "Error while dispatching intermediate event '{eventName}'.",
                         intermediateEvent.EventName);
                }
                finally
                {
                    intermediateEventQueue.NotifyWorkerDone();
                }
            });
        }
    }
}
