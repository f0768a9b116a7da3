/*
 * Runs an intermediate event through a synchronous delegate and reports the work as an already
 * finished task.
 */
using System;
using System.Threading.Tasks;

namespace PrilaNia.Engine.Events.IntermediateEvents.CallStrategies
{
    internal sealed class CallStrategyWithSyncHandlerMethod<TInput> : IWorkerCallStrategy
        where TInput : class
    {
        private readonly Action<TInput, IntermediateEvent> handlerMethod;

        public CallStrategyWithSyncHandlerMethod(Action<TInput, IntermediateEvent> handlerMethod)
        {
            this.handlerMethod = handlerMethod ?? throw new ArgumentNullException(nameof(handlerMethod));
        }

        public Task Call(IntermediateEvent intermediateEvent)
        {
            var input = intermediateEvent.Payload.GetPayload<TInput>();

            // Call is not async, so an exception from the delegate or from reading the payload is
            // thrown straight out of Call rather than inside a faulted task.
            handlerMethod(input, intermediateEvent);
            return Task.CompletedTask;
        }
    }
}
