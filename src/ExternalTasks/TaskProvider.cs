/*
 * Runs the fetch loop for one topic. Each cycle idles, waits until the task queue has room,
 * long-polls the engine for as many tasks as there are free slots, and enqueues whatever arrives.
 * A client-side timeout is logged and the loop goes on. Other failures are logged and retried
 * after the back-off's next delay, and the back-off's tracked attempts are cleared after every
 * completed cycle. latestFetchTime marks the start of each fetch for the health check, and the
 * queue is drained however the loop ends.
 */
using System;
using System.Linq;
using System.Threading;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using PrilaNia.Engine.BackOff;
using PrilaNia.Engine.ExternalTasks.Requests;

namespace PrilaNia.Engine.ExternalTasks
{
    internal sealed class TaskProvider
    {
        private readonly ExternalTaskSpecification taskSpecification;

        private readonly ITaskQueue taskQueue;
        private readonly IExternalTaskApiClient apiClient;
        private readonly WorkerSettings workerSettings;
        private readonly ILogger<TaskProvider> logger;
        private readonly IBackOff backOff;
        
        /// <summary>
        /// Starts at construction time, so a new provider reports healthy until one full expected
        /// cycle duration has passed.
        /// </summary>
        private DateTime latestFetchTime = DateTime.UtcNow;

        public TaskProvider(ExternalTaskSpecification taskSpecification, IExternalTaskApiClient apiClient, WorkerSettings workerSettings, ITaskQueue taskQueue, IBackOff backOff, ILogger<TaskProvider> logger)
        {
            this.taskSpecification = taskSpecification;
            this.apiClient = apiClient;
            this.workerSettings = workerSettings;
            this.taskQueue = taskQueue;
            this.logger = logger;
            this.backOff = backOff;
        }

        /// <summary>
        /// The MaxValue check must come first, because subtracting TimeSpan.MaxValue from UtcNow
        /// would throw. Otherwise the provider is healthy only if a fetch started within the
        /// window: with a window of 60s, a fetch 45s ago is healthy and one 75s ago is not.
        /// </summary>
        public bool IsHealthy => workerSettings.MaxExpectedFetchCycleDuration == TimeSpan.MaxValue
                                 || latestFetchTime > DateTime.UtcNow - workerSettings.MaxExpectedFetchCycleDuration;


        public async Task RunFetchingAsync(CancellationToken stopFetching)
        {
            try
            {
                while (!stopFetching.IsCancellationRequested)
                {
                    // A new id per cycle ties that cycle's log lines together.
                    var callId = Guid.NewGuid();
                    // The filtered catch must stay first; otherwise a shutdown cancellation would
                    // be treated as a fetch timeout and the loop would continue.
                    try
                    {
                        // Cancelling during this delay throws with stopFetching set, which
                        // rethrows out of the loop and runs the drain below.
                        await Task.Delay(workerSettings.IdleBetweenFetchesDuration, stopFetching);

                        logger.LogInformation("Fetching external tasks for topic '{externalTaskTopic}'... (CallId: {callId})", taskSpecification.Topic, callId);

                        // With TaskQueue this waits for a free lease, so TasksToFetch is at least
                        // one when the fetch is sent.
                        await taskQueue.WaitForSpaceAsync(stopFetching);

                        // Long-polling requests block until the server has tasks to return.
                        // Avoid waiting for an indefinite time by setting a client-side timeout.
                        var clientFetchTimeout = workerSettings.LongPollingDuration + TimeSpan.FromSeconds(10);
                        // With the default 30s long polling the client gives up after 40s; the
                        // using declarations dispose both sources at the end of every iteration.
                        using var clientFetchTimeoutSource = new CancellationTokenSource(clientFetchTimeout);
                        // Either shutdown or the client timeout cancels the fetch; the catch
                        // clauses tell them apart by checking stopFetching.
                        using var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(stopFetching, clientFetchTimeoutSource.Token);
                        // Set before the call, so a long poll that is still waiting counts as
                        // recent activity.
                        latestFetchTime = DateTime.UtcNow;
                        var tasks = await apiClient.FetchAndLockAsync(workerSettings.WorkerId, taskSpecification, taskQueue.TasksToFetch, workerSettings.LongPollingDuration,workerSettings.LockDuration, cancellationTokenSource.Token);

                        if (tasks.Any())
                        {
                            logger.LogInformation("Enqueuing {externalTaskCount} tasks for topic '{externalTaskTopic}'. (CallId: {callId})", tasks.Count(), taskSpecification.Topic, callId);
                            // Uses stopFetching, not the linked token, so the client timeout
                            // cannot interrupt handing over tasks the engine has already locked
                            // for this worker.
                            await taskQueue.EnqueueAsync(tasks, stopFetching);
                            logger.LogDebug("Enqueued {externalTaskCount} tasks (Ids: {externalTaskIds}) for topic '{externalTaskTopic}'. (CallId: {callId})", tasks.Count(), string.Join(", ", tasks.Select(task => task.Id)), taskSpecification.Topic, callId);
                        }
                        else
                        {
                            logger.LogInformation("No tasks received for topic '{externalTaskTopic}'. (CallId: {callId})", taskSpecification.Topic, callId);
                        }

                        // Also reached for empty responses, so any fetch that completes resets the
                        // back-off.
                        backOff.ClearTrackedAttempts();
                    }
                    catch (OperationCanceledException) when (stopFetching.IsCancellationRequested)
                    {
                        // Application is shutting down.
                        throw;
                    }
                    catch (OperationCanceledException)
                    {
                        // Client-side timeout on fetch response.
                        logger.LogDebug("Fetching tasks hit client-side timeout for topic '{externalTaskTopic}'. (CallId: {callId})", taskSpecification.Topic, callId);
                    }
                    catch (Exception e)
                    {
                        logger.LogError(e, "Error while fetching tasks for topic '{externalTaskTopic}'. (CallId: {callId})", taskSpecification.Topic, callId);
                        // Consecutive failures each take the next delay; the tracked attempts are
                        // cleared only when a cycle succeeds.
                        var delay = backOff.GetNextDelay();
                        logger.LogDebug("Retrying after about {delay}s for topic '{externalTaskTopic}'. (CallId: {callId})", (int)delay.TotalSeconds, taskSpecification.Topic, callId);
                        // The stop token ends the delay, so a stop request doesn't wait for it to
                        // run out.
                        await Task.Delay(delay, stopFetching);
                    }
                }
            }
            finally
            {
                // Runs on shutdown and on any exception leaving the loop; with TaskQueue it
                // discards queued tasks and refills the leases to full capacity.
                taskQueue.DrainQueue();
            }
        }
    }
}
