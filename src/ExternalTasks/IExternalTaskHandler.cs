using System.Threading;
using System.Threading.Tasks;

namespace PrilaNia.Engine.ExternalTasks
{
    /// <summary>
    /// Handles one external task: receives its payload as TInput and returns the result.
    /// </summary>
    public interface IExternalTaskHandler<TInput, TOutput>
    {
        Task<TOutput> HandleAsync(TInput input, ExternalTask task, CancellationToken cancellationToken);
    }
}
