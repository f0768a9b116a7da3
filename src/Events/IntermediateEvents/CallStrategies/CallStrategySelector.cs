/*
 * Builds the IWorkerCallStrategy that a subscriber picks inside its selector callback. Each method
 * wraps one way of reaching and invoking a handler into the matching strategy object: a delegate,
 * a factory or an activator. The dispatcher later only calls Call on the result, so how the
 * handler is reached stays hidden behind this choice.
 */
using System;
using System.Threading.Tasks;

namespace PrilaNia.Engine.Events.IntermediateEvents.CallStrategies
{
    internal sealed class CallStrategySelector
    {
        public IWorkerCallStrategy UseHandlerMethod<TInput>(Func<TInput, IntermediateEvent, Task> asyncWorkerMethod)
            where TInput : class
        {
            return new CallStrategyWithAsyncHandlerMethod<TInput>(asyncWorkerMethod);
        }
        
        public IWorkerCallStrategy UseHandlerMethod<TInput>(Action<TInput, IntermediateEvent> syncWorkerMethod)
            where TInput : class
        {
            return new CallStrategyWithSyncHandlerMethod<TInput>(syncWorkerMethod);
        }

        public IWorkerCallStrategy UseHandlerFactory<TWorker, TInput>(Func<TWorker> workerFactory)
            where TWorker : IIntermediateEventHandler<TInput>
            where TInput : class
        {
            return new CallStrategyWithHandlerFromFactory<TWorker, TInput>(workerFactory);
        }

        public IWorkerCallStrategy UseHandlerActivator<TWorker, TInput>(IIntermediateEventHandlerActivator handlerActivator)
            where TWorker : IIntermediateEventHandler<TInput>
            where TInput : class
        {
            return new CallStrategyWithHandlerFromActivator<TWorker, TInput>(handlerActivator);
        }
    }
}
