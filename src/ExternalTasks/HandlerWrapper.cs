/*
 * Runs the user handler for one external task and reports the outcome to the engine. It sends a
 * SuccessResult with the handler's return value, or an ErrorResult when the handler or the success
 * report fails. Cancellation of the token ends the run without any report. Whatever happens, the
 * stop delegate from the dispatcher runs last, and that ends lock extensions for this task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PrilaNia.Engine.ExternalTasks.CallStrategies;
using PrilaNia.Engine.ExternalTasks.Requests;

namespace PrilaNia.Engine.ExternalTasks
{
    internal sealed class HandlerWrapper
    {
        private readonly IExternalTaskApiClient apiClient;
        private readonly IWorkerCallStrategy callStrategy;
        private readonly ILogger<HandlerWrapper> logger;

        public HandlerWrapper(IExternalTaskApiClient apiClient, IWorkerCallStrategy callStrategy, ILogger<HandlerWrapper> logger)
        {
            this.apiClient = apiClient;
            this.callStrategy = callStrategy;
            this.logger = logger;
        }

        public async Task ExecuteAsync(ExternalTask task, Action stopLockExtensionDelegate, CancellationToken cancellationToken)
        {
            try
            {
                object resultPayload = null;
                try
                {
                    // Set inside this async method so the handler sees the task through the
                    // AsyncLocal; the value does not flow back to the caller.
                    ExternalTaskContext.ExternalTask.Value = task;
                    resultPayload = await callStrategy.Call(task, cancellationToken);
                }
                catch (Exception handlerException)
                    when (!(handlerException is OperationCanceledException && cancellationToken.IsCancellationRequested))
                {
                    // Reached for any handler exception except a cancellation the token asked for.
                    // A cancellation exception thrown while the token is not cancelled is treated
                    // as a handler failure.
                    logger.LogError(
                        handlerException,
                        $"Error while handling task '{{externalTaskId}}' with topic '{{externalTaskTopic}}' for flow node '{{flowNodeInstanceId}}' in process instance '{{processInstanceId}}'.",
                        task.Id, task.Topic, task.FlowNodeInstanceId, task.ProcessInstanceId
                    );
                    // If the token was cancelled meanwhile, nothing is reported; otherwise the
                    // exception is sent as the task's error result. A failure of that call
                    // propagates to the dispatcher.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }
                    await apiClient.FinishExternalTaskAsync(task, new ErrorResult(handlerException));
                    return;
                }
                catch (OperationCanceledException)
                    when (cancellationToken.IsCancellationRequested)
                {
                    // ignore
                }

                // Covers both a swallowed cancellation and a handler that returned normally after
                // cancellation; no result is sent in either case.
                if (cancellationToken.IsCancellationRequested)
                {
                    logger.LogInformation(
                        $"Task '{{externalTaskId}}' with topic '{{externalTaskTopic}}' for flow node '{{flowNodeInstanceId}}' in process instance '{{processInstanceId}}' was canceled.",
                        task.Id, task.Topic, task.FlowNodeInstanceId, task.ProcessInstanceId
                    );
                    return;
                }

                try
                {
                    var successResult = new SuccessResult(resultPayload);
                    // If sending the success result throws, the catch below reports that exception
                    // as an error result instead, unless cancellation has been requested. If that
                    // second call throws too, it propagates.
                    await apiClient.FinishExternalTaskAsync(task, successResult);
                }
                catch (Exception sendingResultException)
                {
                    logger.LogError(
                        sendingResultException,
                        $"Error while finishing task '{{externalTaskId}}' with topic '{{externalTaskTopic}}' for flow node '{{flowNodeInstanceId}}' in process instance '{{processInstanceId}}'.",
                        task.Id, task.Topic, task.FlowNodeInstanceId, task.ProcessInstanceId
                    );
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }
                    await apiClient.FinishExternalTaskAsync(task,  new ErrorResult(sendingResultException));
                    return;
                }

                logger.LogInformation(
                    $"Successfully handled task '{{externalTaskId}}' with topic '{{externalTaskTopic}}' for flow node '{{flowNodeInstanceId}}' in process instance '{{processInstanceId}}'.",
                    task.Id, task.Topic, task.FlowNodeInstanceId, task.ProcessInstanceId
                );
            }
            finally
            {
                // Runs only after any finish call has completed, so the lock keeps being extended
                // while the result is sent.
                stopLockExtensionDelegate();
            }
        }
    }
}
