/*
 * Long-running fetch loop that pulls intermediate events from the API client and pushes them into
 * the bounded queue until its token is cancelled. Each fetched event waits in EnqueueAsync for a
 * free lease, so fetching pauses while the queue's capacity is used up. Fetch errors are logged
 * and the loop tries again; however the loop ends, the queue is drained.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrilaNia.Engine.Events.IntermediateEvents
{
    internal sealed class IntermediateEventProvider
    {
        private readonly IntermediateEventQueue intermediateEventQueue;
        private readonly IIntermediateEventApiClient apiClient;
        private readonly ILogger<IntermediateEventProvider> logger;

        public IntermediateEventProvider(
            IIntermediateEventApiClient apiClient,
            IntermediateEventQueue intermediateEventQueue,
            ILogger<IntermediateEventProvider> logger)
        {
            this.apiClient = apiClient;
            this.intermediateEventQueue = intermediateEventQueue;
            this.logger = logger;
        }

        public async Task StartFetchingAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    try
                    {
                        var intermediateEvent = await apiClient.GetIntermediateEvent(cancellationToken);
                        // Blocks until a lease is free. With a capacity of one, a second event
                        // fetched while the first is still being handled waits here until
                        // NotifyWorkerDone.
                        await intermediateEventQueue.EnqueueAsync(intermediateEvent, cancellationToken);
                    }
                    catch (OperationCanceledException)
                    {
                        // Only stop fetching when the cancellation was requested by the caller.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            // Rethrowing leaves the loop through the finally; a cancellation not
                            // caused by the caller's token falls through and the loop fetches
                            // again.
                            throw;
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.LogError(ex, "Error while fetching intermediate events.");
                    }
                }
            }
            finally
            {
                // Discards queued events and refills the leases, so the counters read zero once
                // fetching stops.
                intermediateEventQueue.DrainQueue();
            }
        }
    }
}
