/*
 * Combines the fetch loop and the dispatch loop into one worker. StartAsync launches both under a
 * token linked to the caller's token and keeps their combined task. Stop cancels that token and
 * blocks until both loops have ended. The status properties read directly from the task queue and
 * from the provider's health check.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrilaNia.Engine.ExternalTasks
{
    internal sealed class Worker : IExternalTaskWorker
    {
        private readonly WorkerSettings workerSettings;
        private readonly TaskProvider taskProvider;
        private readonly TaskDispatcher taskDispatcher;
        private readonly ITaskQueue taskQueue;

        private CancellationTokenSource stopTokenSource;
        private Task workerTask;
        /// <summary>
        /// Remembers the token of the last start so that a repeated start with the same token can
        /// be recognised.
        /// </summary>
        private CancellationToken stoppingToken = CancellationToken.None;

        public Worker(WorkerSettings workerSettings, TaskProvider taskProvider, TaskDispatcher taskDispatcher, ITaskQueue taskQueue)
        {
            this.workerSettings = workerSettings;
            this.taskProvider = taskProvider;
            this.taskDispatcher = taskDispatcher;
            this.taskQueue = taskQueue;
        }

        public string WorkerId => workerSettings.WorkerId;

        /// <summary>
        /// False before the first start, and also once both loops have ended, even if Stop was
        /// never called.
        /// </summary>
        public bool IsRunning => workerTask != null && !workerTask.IsCompleted;

        public int TasksInSystem => taskQueue.TasksInSystem;

        public int TaskCapacity => taskQueue.MaximumTasksInSystem;

        public int TasksInQueue => taskQueue.TasksInQueue;

        public int TasksInProgress => taskQueue.TasksInProgress;
        
        public bool IsHealthy => taskProvider.IsHealthy;

        public Task StartAsync(CancellationToken cancellationToken)
        {
            if (IsRunning)
            {
                // A repeated start with the same token while running does nothing; a different
                // token throws.
                if (cancellationToken == stoppingToken)
                    return Task.CompletedTask;
                throw new InvalidOperationException("Worker already started.");
            }

            stoppingToken = cancellationToken;
            StartWorker();
            return Task.CompletedTask;
        }

        public void Stop()
        {
            // Cancelling first lets both loops leave their waits, so the blocking wait below can
            // finish.
            stopTokenSource?.Cancel();

            if (workerTask != null)
            {
                try
                {
                    // Blocks the calling thread. Only cancellation is swallowed, so any other
                    // exception from either loop reaches the caller of Stop.
                    workerTask.ConfigureAwait(false).GetAwaiter().GetResult();
                }
                catch (OperationCanceledException)
                {
                    // Ignore
                }
                finally
                {
                    // The state is reset even when a loop failed, so the worker can be started
                    // again.
                    workerTask = null;
                    stopTokenSource?.Dispose();
                    stopTokenSource = null;
                }
            }
        }

        private void StartWorker()
        {
            // Linking lets either the caller's token or Stop end both loops.
            stopTokenSource = CancellationTokenSource.CreateLinkedTokenSource(stoppingToken);

            var workerTasks = new[]
            {
                taskProvider.RunFetchingAsync(stopTokenSource.Token),
                taskDispatcher.RunConsumingAsync(stopTokenSource.Token),
            };

            // WhenAll completes only after both loops end, and that completion is what IsRunning
            // and Stop observe.
            this.workerTask = Task.WhenAll(workerTasks);
        }
    }
}
