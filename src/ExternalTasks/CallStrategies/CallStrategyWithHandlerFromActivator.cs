/*
 * Adapts handlers created by an activator to a worker call strategy: each call reads the payload
 * as TInput, activates a fresh TWorker, and awaits its HandleAsync.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrilaNia.Engine.ExternalTasks.CallStrategies
{
    internal sealed class CallStrategyWithHandlerFromActivator<TWorker, TInput, TOutput> : IWorkerCallStrategy
        where TWorker : IExternalTaskHandler<TInput, TOutput>
        where TInput : class
        where TOutput : class
    {
        private readonly IExternalTaskHandlerActivator handlerActivator;

        public CallStrategyWithHandlerFromActivator(IExternalTaskHandlerActivator handlerActivator)
        {
            this.handlerActivator = handlerActivator ?? throw new ArgumentNullException(nameof(handlerActivator));
        }

        public async Task<object> Call(ExternalTask externalTask, CancellationToken cancellationToken)
        {
            // The payload is read before activation, so a payload that cannot be read fails before
            // any handler is created.
            var payload = externalTask.Payload.GetPayload<TInput>();
            // Activation happens per task; an activated object that does not implement the handler
            // interface makes this cast throw.
            var worker = (IExternalTaskHandler<TInput, TOutput>) handlerActivator.Activate(typeof(TWorker));
            return await worker.HandleAsync(payload, externalTask, cancellationToken);
        }
    }
}
