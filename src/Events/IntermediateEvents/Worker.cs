/*
 * Runs the fetch loop and the dispatch loop side by side and exposes the shared queue's counters
 * as worker statistics. An Interlocked flag lets StartAsync run only while the worker is not
 * already running. StartAsync links its own stop source with the caller's token and completes when
 * both loops end. Stop cancels that source, which ends both loops through
 * OperationCanceledException, and StartAsync then clears the running flag.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrilaNia.Engine.Events.IntermediateEvents
{
    internal sealed class Worker : IIntermediateEventWorker
    {
        private readonly IntermediateEventProvider intermediateEventProvider;
        private readonly IntermediateEventDispatcher intermediateEventDispatcher;
        private readonly IntermediateEventQueue intermediateEventQueue;
        
        /// <summary>
        /// Holds 0 or 1, as an int so it can be swapped with Interlocked.
        /// </summary>
        private int isRunning;
        
        private CancellationTokenSource stopTokenSource;

        public Worker(
            IntermediateEventProvider intermediateEventProvider,
            IntermediateEventDispatcher intermediateEventDispatcher,
            IntermediateEventQueue intermediateEventQueue)
        {
            this.intermediateEventProvider = intermediateEventProvider;
            this.intermediateEventDispatcher = intermediateEventDispatcher;
            this.intermediateEventQueue = intermediateEventQueue;
        }

        /// <inheritdoc />
        public string WorkerId => "IntermediateEventWorker";

        /// <inheritdoc />
        public bool IsRunning => isRunning != 0;

        /// <inheritdoc />
        public int IntermediateEventsInSystem => intermediateEventQueue.IntermediateEventsInSystem;

        /// <inheritdoc />
        public int IntermediateEventsCapacity => intermediateEventQueue.MaximumIntermediateEventsInSystem;

        /// <inheritdoc />
        public int IntermediateEventsInQueue => intermediateEventQueue.IntermediateEventsInQueue;

        /// <inheritdoc />
        public int IntermediateEventsInProgress => intermediateEventQueue.IntermediateEventsInProgress;

        /// <inheritdoc />
        public async Task StartAsync(CancellationToken cancellationToken = default)
        {
            // Only the caller that flips 0 to 1 proceeds; a concurrent or repeated start throws
            // until a cancellation resets the flag.
            if (Interlocked.CompareExchange(ref isRunning, 1, 0) != 0)
            {
                throw new InvalidOperationException("Worker already started.");
            }

            try
            {
                stopTokenSource = new CancellationTokenSource();

                using var combinedCancellationTokenSource =
                    CancellationTokenSource.CreateLinkedTokenSource(stopTokenSource.Token, cancellationToken);

                // If the linked token is already cancelled, Task.Run returns a cancelled task and
                // the catch below resets the flag without running the loops.
                await Task.Run(
                    () => StartWorkerAsync(combinedCancellationTokenSource.Token),
                    combinedCancellationTokenSource.Token)
                    .ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // OK, we have been terminated.
                Interlocked.Exchange(ref isRunning, 0);
            }
        }

        private async Task StartWorkerAsync(CancellationToken stopToken)
        {
            // Completes only after both loops end; after a stop both end with cancellation, which
            // is caught in StartAsync.
            await Task.WhenAll(
                intermediateEventProvider.StartFetchingAsync(stopToken),
                intermediateEventDispatcher.StartConsumingAsync(stopToken))
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public void Stop()
        {
            if (isRunning == 0)
            {
                return;
            }

            // The flag is cleared here as well as in StartAsync's catch, so IsRunning reads false
            // immediately after Stop.
            Interlocked.Exchange(ref isRunning, 0);

            stopTokenSource?.Cancel();
            stopTokenSource?.Dispose();
            stopTokenSource = null;
        }
    }
}
