/*
 * Bounded hand-off between the fetch loop and the dispatcher that also limits how many events
 * exist at once. A lease channel is pre-filled with one token per allowed event. EnqueueAsync
 * takes a lease before writing the event, DequeueAsync moves the event from queued to in progress,
 * and NotifyWorkerDone hands the lease back. The Interlocked counters only report state; the
 * channels do the limiting.
 */
using System;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace PrilaNia.Engine.Events.IntermediateEvents
{
    internal sealed class IntermediateEventQueue
    {
        private readonly Channel<IntermediateEvent> queued;
        /// <summary>
        /// Holds free leases; the items carry no meaning, only their count does.
        /// </summary>
        private readonly Channel<int> availableLeases;

        private int intermediateEventsCurrentlyInQueue;
        private int intermediateEventsCurrentlyInProgress;

        public IntermediateEventQueue(int maximumHandlerCount)
        {
            MaximumIntermediateEventsInSystem = maximumHandlerCount;

            var channelOptionsQueue = new BoundedChannelOptions(maximumHandlerCount)
            {
                SingleReader = true,
                SingleWriter = true,
                FullMode = BoundedChannelFullMode.Wait
            };

            queued = Channel.CreateBounded<IntermediateEvent>(channelOptionsQueue);

            var channelOptionsLease = new BoundedChannelOptions(maximumHandlerCount)
            {
                SingleReader = true,
                SingleWriter = true,
                FullMode = BoundedChannelFullMode.Wait
            };

            availableLeases = Channel.CreateBounded<int>(channelOptionsLease);

            // Fills the lease channel to capacity; with maximumHandlerCount 1, one event may be
            // queued or in progress at a time.
            for (var i = 0; i < maximumHandlerCount; ++i)
            {
                availableLeases.Writer.TryWrite(0);
            }
        }

        public int MaximumIntermediateEventsInSystem { get; }

        public int IntermediateEventsInSystem => IntermediateEventsInQueue + IntermediateEventsInProgress;

        /// <summary>
        /// With capacity 1 this starts at 1; after an enqueue InQueue is 1 and this is 0; after a
        /// dequeue InProgress is 1 and this stays 0; after NotifyWorkerDone it is 1 again.
        /// </summary>
        public int IntermediateEventToFetch => MaximumIntermediateEventsInSystem - IntermediateEventsInSystem;

        public int IntermediateEventsInQueue => intermediateEventsCurrentlyInQueue;

        public int IntermediateEventsInProgress => intermediateEventsCurrentlyInProgress;

        public async Task WaitForSpaceAsync(CancellationToken stopWorking)
        {
            // Waits until both a lease and queue space are available, without consuming either.
            await availableLeases.Reader.WaitToReadAsync(stopWorking);
            await queued.Writer.WaitToWriteAsync(stopWorking);
        }

        public async Task EnqueueAsync(IntermediateEvent intermediateEvent, CancellationToken stopWorking)
        {
            // Taking the lease first makes the event count against capacity from the moment it
            // enters the queue until NotifyWorkerDone.
            await availableLeases.Reader.ReadAsync(stopWorking);
            await queued.Writer.WriteAsync(intermediateEvent, stopWorking);
            Interlocked.Increment(ref intermediateEventsCurrentlyInQueue);
        }

        public async Task<IntermediateEvent> DequeueAsync(CancellationToken stopWorking)
        {
            IntermediateEvent intermediateEvent = null;

            // Ends on cancellation by throwing, as the read does, so the counters below change
            // only for an event that was taken.
            while (intermediateEvent == null)
            {
                if (stopWorking.IsCancellationRequested)
                {
                    throw new OperationCanceledException(stopWorking);
                }

                // If the channel yields null, the item is skipped and the read is repeated.
                intermediateEvent = await queued.Reader.ReadAsync(stopWorking);
            }

            Interlocked.Decrement(ref intermediateEventsCurrentlyInQueue);
            Interlocked.Increment(ref intermediateEventsCurrentlyInProgress);

            return intermediateEvent;
        }

        public void NotifyWorkerDone()
        {
            // Returns the lease taken in EnqueueAsync, which lets the fetch loop's waiting
            // EnqueueAsync proceed.
            availableLeases.Writer.TryWrite(0);
            Interlocked.Decrement(ref intermediateEventsCurrentlyInProgress);
        }

        public void DrainQueue()
        {
            while (queued.Reader.TryRead(out _))
            {
            }

            // Writes leases until TryWrite reports the channel full, restoring full capacity
            // however many leases were out.
            while (availableLeases.Writer.TryWrite(0))
            {
            }

            Interlocked.Exchange(ref intermediateEventsCurrentlyInQueue, 0);
            Interlocked.Exchange(ref intermediateEventsCurrentlyInProgress, 0);
        }
    }
}
