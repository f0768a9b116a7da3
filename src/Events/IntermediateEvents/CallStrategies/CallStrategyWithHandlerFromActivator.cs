/*
 * Strategy that resolves a TWorker handler through an activator on each call, then awaits its
 * HandleAsync with the converted payload and the event.
 */
using System;
using System.Threading.Tasks;

namespace PrilaNia.Engine.Events.IntermediateEvents.CallStrategies
{
    internal sealed class CallStrategyWithHandlerFromActivator<TWorker, TInput> : IWorkerCallStrategy
        where TWorker : IIntermediateEventHandler<TInput>
        where TInput : class
    {
        private readonly IIntermediateEventHandlerActivator handlerActivator;

        public CallStrategyWithHandlerFromActivator(IIntermediateEventHandlerActivator handlerActivator)
        {
            this.handlerActivator = handlerActivator ?? throw new ArgumentNullException(nameof(handlerActivator));
        }

        public async Task Call(IntermediateEvent intermediateEvent)
        {
            var input = intermediateEvent.Payload.GetPayload<TInput>();
            
            // The activator is asked for TWorker on every event; the cast throws
            // InvalidCastException if the returned object does not implement
            // IIntermediateEventHandler<TInput>.
            var worker = (IIntermediateEventHandler<TInput>)handlerActivator.Activate(typeof(TWorker));
            
            await worker.HandleAsync(input, intermediateEvent);
        }
    }
}
