/*
 * Adapts handlers from a factory delegate to a worker call strategy: each call reads the payload
 * as TInput, asks the factory for a worker, and awaits its HandleAsync.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrilaNia.Engine.ExternalTasks.CallStrategies
{
    internal sealed class CallStrategyWithHandlerFromFactory<TWorker, TInput, TOutput> : IWorkerCallStrategy
        where TWorker : IExternalTaskHandler<TInput, TOutput>
        where TInput : class
        where TOutput : class
    {
        private readonly Func<TWorker> handlerFactory;

        public CallStrategyWithHandlerFromFactory(Func<TWorker> handlerFactory)
        {
            this.handlerFactory = handlerFactory ?? throw new ArgumentNullException(nameof(handlerFactory));
        }

        public async Task<object> Call(ExternalTask externalTask, CancellationToken cancellationToken)
        {
            var payload = externalTask.Payload.GetPayload<TInput>();
            // Invoked once per task; whether instances are new or shared depends entirely on the
            // factory.
            var worker = handlerFactory.Invoke();
            return await worker.HandleAsync(payload, externalTask, cancellationToken);
        }
    }
}
