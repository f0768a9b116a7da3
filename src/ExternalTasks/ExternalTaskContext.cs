/*
 * Holds the external task being handled in the current asynchronous flow.
 */
using System.Threading;

namespace PrilaNia.Engine.ExternalTasks
{
    internal static class ExternalTaskContext
    {
        public static AsyncLocal<ExternalTask> ExternalTask { get; } = new AsyncLocal<ExternalTask>();
    }
}
