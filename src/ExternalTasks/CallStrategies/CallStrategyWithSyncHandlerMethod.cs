/*
 * Adapts a synchronous handler delegate to a worker call strategy: each call reads the payload as
 * TInput and returns the delegate's output inside an already completed task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrilaNia.Engine.ExternalTasks.CallStrategies
{
    internal sealed class CallStrategyWithSyncHandlerMethod<TInput, TOutput> : IWorkerCallStrategy
        where TInput : class
        where TOutput : class
    {
        private readonly Func<TInput, ExternalTask, CancellationToken, TOutput> handlerMethod;

        public CallStrategyWithSyncHandlerMethod(Func<TInput, ExternalTask, CancellationToken, TOutput> handlerMethod)
        {
            this.handlerMethod = handlerMethod ?? throw new ArgumentNullException(nameof(handlerMethod));
        }

        public Task<object> Call(ExternalTask externalTask, CancellationToken cancellationToken)
        {
            var payload = externalTask.Payload.GetPayload<TInput>();
            // Call is not async, so an exception from the delegate is thrown directly from Call
            // rather than stored in a faulted task.
            return Task.FromResult<object>(handlerMethod.Invoke(payload, externalTask, cancellationToken));
        }
    }
}
