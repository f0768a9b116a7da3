/*
 * Takes tasks out of the task queue and runs each one concurrently. For every task it starts a
 * lock extension scheduler and a handler wrapper that share one linked cancellation source, then
 * reports the task done to the queue. The consuming loop ends when its token is cancelled and then
 * waits for all running dispatches.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PrilaNia.Engine.ExternalTasks.CallStrategies;

namespace PrilaNia.Engine.ExternalTasks
{
    internal sealed class TaskDispatcher
    {
        private readonly ITaskQueue taskQueue;
        private readonly IExternalTaskApiClient apiClient;
        private readonly IWorkerCallStrategy callStrategy;
        private readonly WorkerSettings workerSettings;
        private readonly ILoggerFactory loggerFactory;
        private readonly ILogger<TaskDispatcher> logger;

        public TaskDispatcher(ITaskQueue taskQueue, IExternalTaskApiClient apiClient, IWorkerCallStrategy callStrategy, WorkerSettings workerSettings, ILoggerFactory loggerFactory)
        {
            this.taskQueue = taskQueue;
            this.apiClient = apiClient;
            this.callStrategy = callStrategy;
            this.workerSettings = workerSettings;
            this.loggerFactory = loggerFactory;
            
            logger = loggerFactory.CreateLogger<TaskDispatcher>();
        }

        public async Task RunConsumingAsync(CancellationToken stopDispatching)
        {
            var runningDispatchTasks = new List<Task>();
            while (!stopDispatching.IsCancellationRequested)
            {
                // Drops finished dispatches so the list holds only those still running.
                runningDispatchTasks.RemoveAll(t => t.IsCompleted);
                
                try
                {
                    ExternalTask task = await taskQueue.DequeueAsync(stopDispatching);
                    // Not awaited: the loop returns to the queue at once, so concurrency is
                    // limited only by how many tasks the queue hands out.
                    runningDispatchTasks.Add(Dispatch(task, stopDispatching));
                }
                catch (OperationCanceledException)
                {
                    // ends the loop anyway
                }
            }
            // Waits for handlers still running; they got the same token, so they see the stop
            // request as cancellation.
            await Task.WhenAll(runningDispatchTasks);
        }

        private async Task Dispatch(ExternalTask task, CancellationToken cancellationToken)
        {
            // One source per task, cancelled by the outer token, by the stop delegate, or by a
            // lock extension error when CancelTaskHandlerOnLockExtensionError is set. The handler
            // runs on its token.
            using (var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                try
                {
                    // Disposed after the handler wrapper returns; disposing waits for the
                    // extension loop to stop.
                    using (new LockExtensionScheduler(
                        task, OnExtendLockRequestedAsync, 
                        loggerFactory.CreateLogger<LockExtensionScheduler>(), cancellationTokenSource, workerSettings.CancelTaskHandlerOnLockExtensionError)
                    )
                    {
                        logger.LogInformation(
                            $"Dispatching task '{{externalTaskId}}' with topic '{{externalTaskTopic}}' for flow node '{{flowNodeInstanceId}}' in process instance '{{processInstanceId}}'.",
                            task.Id, task.Topic, task.FlowNodeInstanceId, task.ProcessInstanceId);

                        // With HasSensitivePayload set, the raw payload never reaches the debug
                        // log.
                        if (!workerSettings.HasSensitivePayload)
                        {
                            logger.LogDebug(
                                $"Payload for task '{{externalTaskId}}' with topic '{{externalTaskTopic}}' for flow node '{{flowNodeInstanceId}}' in process instance '{{processInstanceId}}' is '{{externalTaskPayload}}'.",
                                task.Id, task.Topic, task.FlowNodeInstanceId, task.ProcessInstanceId, task.Payload.RawPayload);
                        }

                        var handlerWrapper = new HandlerWrapper(apiClient, callStrategy,
                            loggerFactory.CreateLogger<HandlerWrapper>());

                        await handlerWrapper.ExecuteAsync(task, () => { cancellationTokenSource.Cancel(); },
                            cancellationTokenSource.Token);
                    }
                }
                catch (Exception e)
                {
                    // Exceptions from the wrapper, such as a failed error report, are logged here
                    // and not rethrown, so one task cannot end the consuming loop.
                    logger.LogError(
                        e,
                        $"Error while dispatching task '{{externalTaskId}}' with topic '{{externalTaskTopic}}' for flow node '{{flowNodeInstanceId}}' in process instance '{{processInstanceId}}'.",
                        task.Id, task.Topic, task.FlowNodeInstanceId, task.ProcessInstanceId
                    );
                }
                finally
                {
                    // Cancels again in case the stop delegate never ran, for example when an
                    // exception was thrown before the wrapper started.
                    cancellationTokenSource.Cancel();
                    // Reached for every dequeued task, also after a failure; in batch mode this is
                    // what admits the next batch.
                    taskQueue.NotifyWorkerDone(task);
                }
            }
        }

        private async Task OnExtendLockRequestedAsync(ExternalTask task, CancellationToken cancellationToken)
        {
            // Extends by the configured LockDuration; a zero value becomes 15 seconds in the API
            // client.
            await apiClient.ExtendLockAsync(task, workerSettings.LockDuration, cancellationToken);
        }
    }
}
