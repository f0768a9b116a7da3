/*
 * Task queue for batch mode: it admits a whole fetched batch at once and the next one only after
 * every task of that batch is reported done. A one-slot channel holds a single permit.
 * WaitForSpaceAsync waits for the permit, and EnqueueAsync takes it and writes the tasks into a
 * bounded channel that the dispatcher reads. NotifyWorkerDone puts the permit back once the list
 * of current tasks is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace PrilaNia.Engine.ExternalTasks
{
    internal sealed class TaskBatchQueue : ITaskQueue
    {
        private readonly Channel<ExternalTask> queued;
        private readonly Channel<int> availableLeases;
        private readonly List<ExternalTask> currentTasks;
        private readonly object lockObject = new object();

        public TaskBatchQueue(int batchSize)
        {
            MaximumTasksInSystem = batchSize;
            queued = Channel.CreateBounded<ExternalTask>(new BoundedChannelOptions(batchSize)
            {
                SingleReader = true,
                SingleWriter = true,
                FullMode = BoundedChannelFullMode.Wait
            });
            availableLeases = Channel.CreateBounded<int>(new BoundedChannelOptions(1)
            {
                SingleReader = true,
                SingleWriter = true,
                FullMode = BoundedChannelFullMode.Wait
            });
            
            // The permit for the first batch; later permits come only from NotifyWorkerDone or
            // DrainQueue.
            availableLeases.Writer.TryWrite(0); // allow first batch
            
            currentTasks = new List<ExternalTask>();
        }

        public int MaximumTasksInSystem { get; }

        public int TasksInSystem => currentTasks.Count;

        /// <summary>
        /// Always asks for a full batch.
        /// </summary>
        public int TasksToFetch => MaximumTasksInSystem;

        public int TasksInQueue => queued.Reader.Count;

        public int TasksInProgress => TasksInSystem - TasksInQueue;

        public async Task WaitForSpaceAsync(CancellationToken stopWorking)
        {
            // Only waits until the permit is readable and does not take it, so the permit is left
            // for EnqueueAsync.
            await availableLeases.Reader.WaitToReadAsync(stopWorking);
        }

        public async Task EnqueueAsync(IEnumerable<ExternalTask> tasks, CancellationToken stopWorking)
        {
            // Null entries are dropped, and an empty fetch keeps the permit so the next batch can
            // still be admitted.
            List<ExternalTask> tasksToEnqueue = tasks.Where(p => p != null).ToList();
            if (tasksToEnqueue.Count == 0)
            {
                return;
            }
            await availableLeases.Reader.ReadAsync(stopWorking);
            // The list is filled before any task becomes readable, so a task that finishes fast
            // cannot bring the count to zero while others are still being written.
            currentTasks.AddRange(tasksToEnqueue);
            foreach (ExternalTask task in tasksToEnqueue)
            {
                await queued.Writer.WriteAsync(task, stopWorking);
            }
        }

        public async Task<ExternalTask> DequeueAsync(CancellationToken stopWorking)
        {
            return await queued.Reader.ReadAsync(stopWorking);
        }

        public void NotifyWorkerDone(ExternalTask task)
        {
            lock (lockObject)
            {
                currentTasks.Remove(task);
                // With a batch of 3, the third completion empties the list and writes the permit,
                // so the provider can fetch again.
                if (TasksInSystem == 0)
                {
                    availableLeases.Writer.TryWrite(0);
                }
            }
        }

        public void DrainQueue()
        {
            while (queued.Reader.TryRead(out _)) { }
            // The permit channel holds one item, so this writes at most one permit.
            while (availableLeases.Writer.TryWrite(0)) { }
            currentTasks.Clear();
        }
    }
}
