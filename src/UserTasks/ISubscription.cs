using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrilaNia.Engine.UserTasks
{
    /// <summary>
    /// A running poll for user tasks; disposing it stops the poll.
    /// </summary>
    public interface ISubscription : IDisposable
    {
        bool IsActive { get; }

        Task RunAsync(CancellationToken cancellationToken = default);
    }
}
