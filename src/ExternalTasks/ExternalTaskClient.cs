/*
 * Builds external task workers: one subscription turns a topic or task specification, a call
 * strategy choice and worker settings into a wired-up pipeline. A task provider fetches tasks
 * through the API client into a task queue. A task dispatcher takes them out and runs the handler
 * through the chosen call strategy, and a Worker ties provider, dispatcher and queue together.
 * Each new worker is registered with the global health monitor before it is returned. The logger
 * factory falls back to a no-op factory when none is given.
 */
using System;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PrilaNia.Engine.ApiClient;
using PrilaNia.Engine.BackOff;
using PrilaNia.Engine.Configuration;
using PrilaNia.Engine.ExternalTasks.CallStrategies;
using PrilaNia.Engine.ExternalTasks.Requests;
using PrilaNia.Engine.Identities;

namespace PrilaNia.Engine.ExternalTasks
{
    public sealed class ExternalTaskClient : IExternalTaskClient
    {
        private readonly IExternalTaskApiClient apiClient;
        private readonly ILoggerFactory loggerFactory;

        public ExternalTaskClient(IExternalTaskApiClient apiClient, ILoggerFactory loggerFactory = null)
        {
            this.apiClient = apiClient ?? throw new ArgumentNullException(nameof(apiClient));
            this.loggerFactory = loggerFactory ?? NullLoggerFactory.Instance;
        }
        
        [Obsolete("Constructor is retired in favor of ClientFactory.CreateExternalTaskClient and is subject to deletion.")]
        public ExternalTaskClient(Uri addressOfPrilaNiaEngine, IIdentityAccessor identityAccessor = null, ILoggerFactory loggerFactory = null)
        {
            // Without an identity accessor, requests are sent with the anonymous identity.
            IIdentityAccessor actualIdentityAccessor = identityAccessor ?? AnonymousIdentityAccessor.Default;
            apiClient = ClientFactory.CreateExternalTaskApiClient(addressOfPrilaNiaEngine, actualIdentityAccessor);
            this.loggerFactory = loggerFactory ?? NullLoggerFactory.Instance;
        }

        public IExternalTaskWorker SubscribeToExternalTaskTopic(
            string topic,
            Func<CallStrategySelector, IWorkerCallStrategy> callStrategySelector,
            WorkerSettings workerSettings = null)
        {
            // Shortcut for a specification that sets only the topic; WithTopic throws for a blank
            // topic while the selector runs.
            return SubscribeToExternalTaskTopic(
                p => p.WithTopic(topic),
                callStrategySelector,
                workerSettings
            );
        }

        public IExternalTaskWorker SubscribeToExternalTaskTopic(
            Func<ExternalTaskSpecification, ExternalTaskSpecification> taskSpecificationSelector,
            Func<CallStrategySelector, IWorkerCallStrategy> callStrategySelector,
            WorkerSettings workerSettings = null)
        {
            if (taskSpecificationSelector == null)
            {
                throw new ArgumentNullException(nameof(taskSpecificationSelector));
            }
            // The selector gets a fresh specification and returns the one to use. Validate then
            // rejects a blank topic or an empty payload filter before anything else is built.
            ExternalTaskSpecification externalTaskSpecification = taskSpecificationSelector(new ExternalTaskSpecification());
            externalTaskSpecification.Validate();

            if (callStrategySelector == null)
            {
                throw new ArgumentNullException(nameof(callStrategySelector));
            }
            // A selector that returns null leads to an ArgumentException here rather than a null
            // reference later.
            IWorkerCallStrategy callStrategy = callStrategySelector(new CallStrategySelector());
            if (callStrategy == null)
            {
                throw new ArgumentException("Could not select call strategy.", nameof(callStrategySelector));
            }
            WorkerSettings actualWorkerSettings = workerSettings ?? new WorkerSettings();
            // Settings are validated before use, so bad values fail at subscription time, not
            // while the worker runs.
            actualWorkerSettings.Validate();
            // The back-off is capped by BackOffMaximumDuration from the settings.
            var backOffStrategy = new ExponentialBackOff(actualWorkerSettings.BackOffMaximumDuration);
            
            // Batch mode uses a queue that admits a new batch only after every task of the
            // previous batch is done. Otherwise TaskQueue is built with the same
            // MaxParallelWorkerCount.
            ITaskQueue taskQueue = actualWorkerSettings.OperatingMode == WorkerOperatingMode.Batch
                ? new TaskBatchQueue(actualWorkerSettings.MaxParallelWorkerCount)
                : new TaskQueue(actualWorkerSettings.MaxParallelWorkerCount);
            
            // Provider and dispatcher share this one queue instance. Fetched tasks reach the
            // handlers through it, and the dispatcher reports finished tasks back to it through
            // NotifyWorkerDone.
            var taskProvider = new TaskProvider(
                externalTaskSpecification,
                apiClient,
                actualWorkerSettings,
                taskQueue,
                backOffStrategy,
                loggerFactory.CreateLogger<TaskProvider>()
            );

            var taskDispatcher = new TaskDispatcher(taskQueue, apiClient, callStrategy, actualWorkerSettings, loggerFactory);
            var worker = new Worker(actualWorkerSettings, taskProvider, taskDispatcher, taskQueue);
            // Registration is static and nothing removes it, so this worker counts toward
            // ExternalTaskWorkerHealthStateMonitor.IsHealthy whenever it is running.
            ExternalTaskWorkerHealthStateMonitor.RegisterWorker(worker);
            return worker;
        }
    }
}
