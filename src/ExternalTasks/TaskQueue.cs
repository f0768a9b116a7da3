using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace PrilaNia.Engine.ExternalTasks
{
    /// <summary>
    /// Capacity is tracked with leases: a free slot is one item in availableLeases. A lease is
    /// taken before a task is queued and given back when a handler finishes.
    /// </summary>
    internal sealed class TaskQueue : ITaskQueue
    {
        private readonly Channel<ExternalTask> queued;
        private readonly Channel<int> availableLeases;

        public TaskQueue(int maximumHandlerCount)
        {
            MaximumTasksInSystem = maximumHandlerCount;

            // Queued external tasks waiting for processing.
            queued = Channel.CreateBounded<ExternalTask>(new BoundedChannelOptions(maximumHandlerCount)
            {
                SingleReader = true,
                SingleWriter = true,
                FullMode = BoundedChannelFullMode.Wait
            });

            // A channel containing a constant predefined number of default values.
            // Available entries are represented as channel items. Handlers that finish at the
            // same time give their leases back concurrently, so there are several writers.
            availableLeases = Channel.CreateBounded<int>(new BoundedChannelOptions(maximumHandlerCount)
            {
                SingleReader = true,
                SingleWriter = false,
                FullMode = BoundedChannelFullMode.Wait
            });

            // Fills the lease channel to capacity; for a count of 3 TasksToFetch starts at 3 and
            // TasksInProgress at 0.
            for (var i = 0; i < maximumHandlerCount; ++i)
                availableLeases.Writer.TryWrite(default);
        }

        /// <summary>
        /// Gets the maximum number of tasks the worker may hold.
        /// </summary>
        public int MaximumTasksInSystem { get; }

        /// <summary>
        /// Gets the number of tasks in the system.
        /// This is the total number of tasks in queue or in progress.
        /// </summary>
        public int TasksInSystem => TasksInQueue + TasksInProgress;

        /// <summary>
        /// Gets the number of tasks the worker needs still to complete to be at maximum capacity.
        /// This counter is zero when the worker has reached its maximum task capacity.
        /// </summary>
        public int TasksToFetch => availableLeases.Reader.Count;

        /// <summary>
        /// Gets the number of tasks queued and waiting for further processing.
        /// </summary>
        public int TasksInQueue => queued.Reader.Count;

        /// <summary>
        /// Gets the number of tasks that are currently in progress.
        /// This are tasks in process all queued tasks that has been dequeued.
        /// </summary>
        public int TasksInProgress => MaximumTasksInSystem - (TasksInQueue + TasksToFetch);

        /// <summary>
        /// Wait for a space in the queue to become available to store new tasks.
        /// Wait until backlog is empty to avoid fetching too many tasks with same topic.
        /// </summary>
        /// <param name="stopWorking">
        /// Cancellation token to cancel the wait operation.
        /// </param>
        public async Task WaitForSpaceAsync(CancellationToken stopWorking)
        {
            // Both waits are needed: a free lease limits total capacity, and a writable queue
            // stops writes from blocking.
            await availableLeases.Reader.WaitToReadAsync(stopWorking);
            await queued.Writer.WaitToWriteAsync(stopWorking);
        }

        /// <summary>
        /// Write tasks to the queue so it can be processed by workers.
        /// </summary>
        /// <param name="tasks">
        /// The tasks to write.
        /// </param>
        /// <param name="stopWorking">
        /// Cancellation token to cancel the wait operation.
        /// </param>
        public async Task EnqueueAsync(IEnumerable<ExternalTask> tasks, CancellationToken stopWorking)
        {
            foreach (var task in tasks.Where(p => p != null))
            {
                // The lease is taken before the write, so queued plus in-progress tasks never go
                // over the maximum. Null tasks take no lease.
                await availableLeases.Reader.ReadAsync(stopWorking);
                await queued.Writer.WriteAsync(task, stopWorking);
            }
        }

        /// <summary>
        /// Read a task from the queue.
        /// </summary>
        /// <param name="stopWorking">
        /// Cancellation token to cancel the wait operation.
        /// </param>
        public async Task<ExternalTask> DequeueAsync(CancellationToken stopWorking)
        {
            return await queued.Reader.ReadAsync(stopWorking);
        }

        /// <summary>
        /// Notify worker that a task has been completed.
        /// </summary>
        /// <param name="task">
        /// The task that has been completed.
        /// </param>
        public void NotifyWorkerDone(ExternalTask task)
        {
            // Gives back one lease. It must be called exactly once for each dequeued task, or the
            // derived counts drift.
            availableLeases.Writer.TryWrite(default);
        }

        /// <summary>
        /// Clears the tasks from the queue.
        /// </summary>
        public void DrainQueue()
        {
            // Queued tasks are thrown away first. The lease channel is then refilled until it is
            // full again, which also gives back the leases of tasks still in progress.
            while (queued.Reader.TryRead(out _)) { }
            while (availableLeases.Writer.TryWrite(default)) { }
        }
    }
}
