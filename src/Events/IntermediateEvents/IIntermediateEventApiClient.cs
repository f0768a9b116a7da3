/*
 * Fetches one intermediate event from the API; passing a cancellation token is optional.
 */
using System.Threading.Tasks;
using PrilaNia.Engine.ApiClient;

namespace PrilaNia.Engine.Events.IntermediateEvents
{
    interface IIntermediateEventApiClient
    {
        Task<IntermediateEvent> GetIntermediateEvent(System.Threading.CancellationToken cancellationToken = default);
    }
}
