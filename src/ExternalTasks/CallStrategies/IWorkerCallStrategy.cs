using System.Threading;
using System.Threading.Tasks;

namespace PrilaNia.Engine.ExternalTasks.CallStrategies
{
    /// <summary>
    /// Calls the handler for a task and gives back its result.
    /// </summary>
    public interface IWorkerCallStrategy
    {
        Task<object> Call(ExternalTask externalTask, CancellationToken cancellationToken);
    }
}
