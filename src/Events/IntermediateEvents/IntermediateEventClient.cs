using PrilaNia.Engine.Events.IntermediateEvents.CallStrategies;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Threading.Tasks;
using Constants = PrilaNia.Engine.Events.IntermediateEvents.Constants;

namespace PrilaNia.Engine.Events.IntermediateEvents
{
    /// <summary>
    /// All instances share one static worker and dispatcher, so subscriptions from any instance go
    /// to the same pipeline.
    /// </summary>
    internal sealed class IntermediateEventClient : IIntermediateEventClient, IDisposable
    {
        private static readonly object LockRoot = new object();
        private static Task<Worker> workerTask;
        private static IntermediateEventDispatcher dispatcher;

        public IntermediateEventClient(IIntermediateEventApiClient apiClient, ILoggerFactory loggerFactory = null)
        {
            if (loggerFactory is null)
            {
                loggerFactory = NullLoggerFactory.Instance;
            }
            
            // The lock makes sure only the first constructed instance creates the worker; later
            // ones reuse it along with the first instance's apiClient and logger factory.
            lock (LockRoot)
            {
                if (workerTask == null)
                {
                    workerTask = Task.Run(
                        () =>
                        {
                            // Create the queue and pass to all other classes to avoid the usage of the service
                            // locator pattern. Pass the queue in the constructor.
                            var intermediateEventQueue = new IntermediateEventQueue(1);
                            
                            var intermediateEventProvider = new IntermediateEventProvider(
                                apiClient,
                                intermediateEventQueue,
                                loggerFactory.CreateLogger<IntermediateEventProvider>());

                            dispatcher = new IntermediateEventDispatcher(intermediateEventQueue, loggerFactory.CreateLogger<IntermediateEventDispatcher>());
                    
                            var worker = new Worker(
                                intermediateEventProvider,
                                dispatcher,
                                intermediateEventQueue);

                            // The worker runs the provider's and the dispatcher's loops until it is stopped;
                            // it can't be awaited, since they are intended for infinite loops.
                            _ = worker.StartAsync();

                            return worker;
                        });
                }
            }
        }

        /// <summary>
        /// Dispose resets the shared static state for every instance, not just this one, and blocks
        /// until the worker has been created; once another instance has reset it, there is nothing
        /// left to stop.
        /// </summary>
        public void Dispose()
        {
            workerTask?.GetAwaiter().GetResult().Stop();

            workerTask = null;
            dispatcher = null;
        }

        /// <inheritdoc />
        public IIntermediateEventWorker SubscribeToSignalIntermediateThrowEvent(
            string signalName,
            Func<CallStrategySelector, IWorkerCallStrategy> callStrategySelector,
            WorkerSettings workerSettings = null)
        {
            return SubscribeToIntermediateEventThrowEvent<Signal>(
                signalName,
                callStrategySelector,
                workerSettings);
        }

        /// <inheritdoc />
        public IIntermediateEventWorker SubscribeToMessageIntermediateThrowEvent(
            string messageName,
            Func<CallStrategySelector, IWorkerCallStrategy> callStrategySelector,
            WorkerSettings workerSettings = null)
        {
            return SubscribeToIntermediateEventThrowEvent<Message>(
                messageName,
                callStrategySelector,
                workerSettings);
        }

        private IIntermediateEventWorker SubscribeToIntermediateEventThrowEvent<TEvent>(
            string eventName,
            Func<CallStrategySelector, IWorkerCallStrategy> callStrategySelector,
            WorkerSettings workerSettings)
            where TEvent : IntermediateEvent
        {
            if (callStrategySelector == null)
                throw new ArgumentNullException(nameof(callStrategySelector));

            if (workerSettings == null)
            {
                workerSettings = new WorkerSettings();
            }
            
            var selectorToUse = new CallStrategySelector();
            var callStrategy = callStrategySelector(selectorToUse);

            // Blocks until the background setup task has produced the worker.
            var workerProxy = new WorkerProxy<TEvent>(workerTask.GetAwaiter().GetResult(), eventName, callStrategy, workerSettings);

            // The dispatcher field is assigned inside the setup task, which has finished by the
            // time the wait above returns.
            dispatcher.Register(workerProxy);

            return workerProxy;
        }
    }
}
