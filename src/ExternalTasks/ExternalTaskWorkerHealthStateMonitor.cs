/*
 * Keeps every worker created by ExternalTaskClient in a static set and reports one combined health
 * flag for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrilaNia.Engine.ExternalTasks
{
    public static class ExternalTaskWorkerHealthStateMonitor
    {
        private static readonly ISet<IExternalTaskWorker> RegisteredWorkers = new HashSet<IExternalTaskWorker>();

        /// <summary>
        /// Stopped workers are ignored. With no running workers the result is true, because All
        /// holds on an empty sequence.
        /// </summary>
        public static bool IsHealthy => RegisteredWorkers.Where(worker => worker.IsRunning).All(worker => worker.IsHealthy);

        internal static void RegisterWorker(IExternalTaskWorker worker)
        {
            if (worker == null)
            {
                throw new ArgumentNullException(nameof(worker));
            }

            RegisteredWorkers.Add(worker);
        }
    }
}
