/*
 * Strategy that converts each event's payload to TInput, then awaits a caller-supplied async
 * delegate with that input and the event itself.
 */
using System;
using System.Threading.Tasks;

namespace PrilaNia.Engine.Events.IntermediateEvents.CallStrategies
{
    internal sealed class CallStrategyWithAsyncHandlerMethod<TInput> : IWorkerCallStrategy
        where TInput : class
    {
        private readonly Func<TInput, IntermediateEvent, Task> handlerMethod;

        public CallStrategyWithAsyncHandlerMethod(Func<TInput, IntermediateEvent, Task> handlerMethod)
        {
            this.handlerMethod = handlerMethod ?? throw new ArgumentNullException(nameof(handlerMethod));
        }

        public async Task Call(IntermediateEvent intermediateEvent)
        {
            // Conversion happens before the handler runs, so a failure here or inside the handler
            // propagates out of Call to the dispatcher.
            var input = intermediateEvent.Payload.GetPayload<TInput>();
            
            await handlerMethod(input, intermediateEvent);
        }
    }
}
