/*
 * Runs an intermediate event through a handler object made by a factory.
 */
using System;
using System.Threading.Tasks;

namespace PrilaNia.Engine.Events.IntermediateEvents.CallStrategies
{
    internal sealed class CallStrategyWithHandlerFromFactory<TWorker, TInput> : IWorkerCallStrategy
        where TWorker : IIntermediateEventHandler<TInput>
        where TInput : class
    {
        private readonly Func<TWorker> handlerFactory;

        public CallStrategyWithHandlerFromFactory(Func<TWorker> handlerFactory)
        {
            this.handlerFactory = handlerFactory ?? throw new ArgumentNullException(nameof(handlerFactory));
        }

        public async Task Call(IntermediateEvent intermediateEvent)
        {
            // The payload is deserialized first, so a payload that does not fit TInput fails
            // before any handler is created.
            var input = intermediateEvent.Payload.GetPayload<TInput>();

            // The factory supplies a new handler on each call; none is reused here.
            var handler = handlerFactory();
            await handler.HandleAsync(input, intermediateEvent);
        }
    }
}
