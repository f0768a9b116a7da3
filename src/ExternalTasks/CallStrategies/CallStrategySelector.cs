/*
 * Turns a handler delegate, a handler factory or an activator into an IWorkerCallStrategy, so
 * callers never name the internal strategy types. Every strategy it returns reads the task payload
 * as TInput on each call and hands back the handler's TOutput as an object.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PrilaNia.Engine.ExternalTasks.Requests;

namespace PrilaNia.Engine.ExternalTasks.CallStrategies
{
    public sealed class CallStrategySelector
    {
        /// <summary>
        /// Async delegate form; the returned task is awaited on each call.
        /// </summary>
        public IWorkerCallStrategy UseHandlerMethod<TInput, TOutput>(Func<TInput, ExternalTask, CancellationToken, Task<TOutput>> asyncWorkerMethod)
            where TInput : class
            where TOutput : class
        {
            return new CallStrategyWithAsyncHandlerMethod<TInput, TOutput>(asyncWorkerMethod);
        }

        /// <summary>
        /// Sync delegate form; the result is wrapped in a completed task, so the delegate runs on
        /// the calling thread.
        /// </summary>
        public IWorkerCallStrategy UseHandlerMethod<TInput, TOutput>(Func<TInput, ExternalTask, CancellationToken, TOutput> syncWorkerMethod)
            where TInput : class
            where TOutput : class
        {
            return new CallStrategyWithSyncHandlerMethod<TInput, TOutput>(syncWorkerMethod);
        }
        
        /// <summary>
        /// The factory is invoked once per task, so instance reuse is up to the factory.
        /// </summary>
        public IWorkerCallStrategy UseHandlerFactory<TWorker, TInput, TOutput>(Func<TWorker> workerFactory)
            where TWorker : IExternalTaskHandler<TInput, TOutput>
            where TInput : class
            where TOutput : class
        {
            return new CallStrategyWithHandlerFromFactory<TWorker, TInput, TOutput>(workerFactory);
        }
        
        /// <summary>
        /// The activator is asked for a TWorker instance on every task.
        /// </summary>
        public IWorkerCallStrategy UseHandlerActivator<TWorker, TInput, TOutput>(IExternalTaskHandlerActivator handlerActivator)
            where TWorker : IExternalTaskHandler<TInput, TOutput>
            where TInput : class
            where TOutput : class
        {
            return new CallStrategyWithHandlerFromActivator<TWorker, TInput, TOutput>(handlerActivator);
        }
    }
}
