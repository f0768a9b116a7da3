/*
 * Builds external task workers: each subscription pairs a topic or a task specification with a
 * call strategy, which the caller picks from a CallStrategySelector, plus optional worker
 * settings.
 */
using System;
using PrilaNia.Engine.ExternalTasks.CallStrategies;

namespace PrilaNia.Engine.ExternalTasks
{
    /// <summary>
    /// Builds workers that handle the external tasks of a topic.
    /// </summary>
    public interface IExternalTaskClient
    {
        /// <summary>
        /// The example passes a lambda that calls UseHandlerMethod on the selector, starts the
        /// returned worker with StartAsync and ends it with Stop.
        /// </summary>
        IExternalTaskWorker SubscribeToExternalTaskTopic(
            string topic,
            Func<CallStrategySelector, IWorkerCallStrategy> callStrategySelector,
            WorkerSettings workerSettings = null);

        /// <summary>
        /// Takes a function that shapes an ExternalTaskSpecification in place of a bare topic
        /// string.
        /// </summary>
        IExternalTaskWorker SubscribeToExternalTaskTopic(
            Func<ExternalTaskSpecification, ExternalTaskSpecification> taskSpecificationSelector,
            Func<CallStrategySelector, IWorkerCallStrategy> callStrategySelector,
            WorkerSettings workerSettings = null);
    }
}
