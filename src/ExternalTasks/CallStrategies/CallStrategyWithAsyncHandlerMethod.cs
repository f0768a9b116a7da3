/*
 * Adapts an async handler delegate to a worker call strategy: each call reads the task payload as
 * TInput, awaits the delegate and returns its output as an object.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrilaNia.Engine.ExternalTasks.CallStrategies
{
    internal sealed class CallStrategyWithAsyncHandlerMethod<TInput, TOutput> : IWorkerCallStrategy
        where TInput : class
        where TOutput : class
    {
        private readonly Func<TInput, ExternalTask, CancellationToken, Task<TOutput>> handlerMethod;

        public CallStrategyWithAsyncHandlerMethod(Func<TInput, ExternalTask, CancellationToken, Task<TOutput>> handlerMethod)
        {
            // A null delegate fails here at setup, not when the first task arrives.
            this.handlerMethod = handlerMethod ?? throw new ArgumentNullException(nameof(handlerMethod));
        }

        public async Task<object> Call(ExternalTask externalTask, CancellationToken cancellationToken)
        {
            var payload = externalTask.Payload.GetPayload<TInput>();
            return await handlerMethod.Invoke(payload, externalTask, cancellationToken);
        }
    }
}
