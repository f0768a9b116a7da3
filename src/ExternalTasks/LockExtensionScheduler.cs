/*
 * Keeps an external task's lock alive while its handler runs, by calling the extend delegate on a
 * background task shortly before the lock expires. The constructor starts the loop at once, and
 * Dispose cancels it and blocks until it has ended. The stop source is linked to the caller's
 * source, so cancelling that source also stops extensions. With cancelOnError, a failed extension
 * cancels the caller's source in turn, and so the handler that shares it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace PrilaNia.Engine.ExternalTasks
{
    internal sealed class LockExtensionScheduler : IDisposable
    {
        private readonly Task extendLockTask;
        private readonly ILogger<LockExtensionScheduler> logger;
        private readonly CancellationTokenSource stopLockExtensionsSource;
        private readonly CancellationTokenSource externalCancellationTokenSource;
        private readonly bool cancelOnError;

        public LockExtensionScheduler(ExternalTask externalTask, Func<ExternalTask, CancellationToken, Task> extendLock, ILogger<LockExtensionScheduler> logger, CancellationTokenSource externalCancellationTokenSource, bool cancelOnError)
        {
            this.externalCancellationTokenSource = externalCancellationTokenSource;
            this.cancelOnError = cancelOnError;
            this.logger = logger;
            // Linked so that the dispatcher's cancellation, including the stop delegate run after
            // the handler, ends the loop too.
            stopLockExtensionsSource = CancellationTokenSource.CreateLinkedTokenSource(externalCancellationTokenSource.Token);
            extendLockTask = Task.Run(async () => await StartExtendingLocks(externalTask, extendLock));
        }

        private async Task StartExtendingLocks(ExternalTask task, Func<ExternalTask, CancellationToken, Task> extendLock)
        {
            // Without a known expiry there is nothing to schedule, so no extension happens.
            if (!task.LockExpirationTime.HasValue)
            {
                return;
            }
            
            DateTime utcNow = DateTime.UtcNow;
            // Computed once from the first expiry and reused in every round. For example, 30
            // seconds left gives a threshold of max(3, 2) = 3 seconds and an extension after 27
            // seconds. With 15 seconds left it is max(1.5, 2) = 2 seconds and an extension after
            // 13 seconds.
            TimeSpan lockDuration = task.LockExpirationTime.Value - utcNow;
            TimeSpan extensionThreshold = TimeSpan.FromSeconds(Math.Max(lockDuration.TotalSeconds * 0.1, 2));
            TimeSpan timeToExtension = lockDuration - extensionThreshold;
            
            CancellationToken stopLockExtensions = stopLockExtensionsSource.Token;

            // Happens when less than 2 seconds remain or the expiry has already passed; no
            // extension loop runs then.
            if (timeToExtension < TimeSpan.Zero)
            {
                logger.LogError(
                    $"Lock extension time {{externalTaskTimeToLockExtension}} (LockExpirationTime {{externalTaskLockExpirationTime}} " +
                    $"- UtcNow {{utcNow}} - extension threshold {{externalTaskExtensionThreshold}}) must not be negative.",
                    timeToExtension, task.LockExpirationTime.Value, utcNow, extensionThreshold
                );
                return;
            }
            
            logger.LogTrace(
                $"Starting lock extension for task '{{externalTaskId}}' with topic '{{externalTaskTopic}}' for flow node '{{flowNodeInstanceId}}' in process instance '{{processInstanceId}}'. Lock extension time {{externalTaskTimeToLockExtension}}, " +
                $"LockExpirationTime {{externalTaskLockExpirationTime}}, UtcNow {{utcNow}}, extension threshold {{externalTaskExtensionThreshold}}.",
                task.Id, task.Topic, task.FlowNodeInstanceId, task.ProcessInstanceId, timeToExtension, task.LockExpirationTime.Value, utcNow, extensionThreshold
            );
            
            while (!stopLockExtensions.IsCancellationRequested)
            {
                // New sources each round. The expiry source fires lockDuration after the round
                // starts, and the linked source also reacts to a stop request, so either one cuts
                // off the wait and the extend call.
                using var lockExpiryCts = new CancellationTokenSource(lockDuration);
                using CancellationTokenSource linkedCts = CancellationTokenSource.CreateLinkedTokenSource(stopLockExtensions, lockExpiryCts.Token);
                try
                {
                    await Task.Delay(timeToExtension, linkedCts.Token);
                    // The delay can finish just as the expiry fires; this check sends that case
                    // down the same cancellation error path.
                    if (lockExpiryCts.IsCancellationRequested)
                    {
                        throw new OperationCanceledException("Lock extension was canceled because the lock expired.");
                    }
                    
                    logger.LogInformation(
                        $"Extending lock for task '{{externalTaskId}}' with topic '{{externalTaskTopic}}' for flow node '{{flowNodeInstanceId}}' in process instance '{{processInstanceId}}'.",
                        task.Id, task.Topic, task.FlowNodeInstanceId, task.ProcessInstanceId
                    );

                    await extendLock(task, linkedCts.Token);
                    
                    logger.LogInformation(
                        $"Extended lock for task '{{externalTaskId}}' with topic '{{externalTaskTopic}}' for flow node '{{flowNodeInstanceId}}' in process instance '{{processInstanceId}}'.",
                        task.Id, task.Topic, task.FlowNodeInstanceId, task.ProcessInstanceId
                    );
                }
                catch (Exception ex)
                {
                    // Only a cancellation caused by a stop request ends the loop silently. An
                    // expiry cancellation or a failed extension is logged as an error and also
                    // ends the loop.
                    if (ex is OperationCanceledException && stopLockExtensions.IsCancellationRequested)
                    {
                        // intentional cancellation
                        break;
                    }
                    logger.LogError(
                        ex,
                        $"Error while extending lock for task '{{externalTaskId}}' with topic '{{externalTaskTopic}}' for flow node '{{flowNodeInstanceId}}' in process instance '{{processInstanceId}}'.",
                        task.Id, task.Topic, task.FlowNodeInstanceId, task.ProcessInstanceId
                    );
                    
                    if (cancelOnError)
                    {
                        // Cancels the dispatcher's source, whose token the handler receives.
                        externalCancellationTokenSource.Cancel();
                    }
                    
                    break;
                }
            }
        }

        public void Dispose()
        {
            stopLockExtensionsSource.Cancel();
            // Blocks the calling thread until the loop task has finished, so the stop source is
            // disposed only after the loop has stopped using its token.
            extendLockTask.Wait();
            stopLockExtensionsSource.Dispose();
        }
    }
}
