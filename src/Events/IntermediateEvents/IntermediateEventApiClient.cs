/*
 * Fetches one intermediate event per call by sending a notification request under the current
 * identity and returning the deserialized IntermediateEvent. IntermediateEventProvider calls it in
 * a loop.
 */
using PrilaNia.Engine.ApiClient;
using PrilaNia.Engine.Events.IntermediateEvents.Requests;
using PrilaNia.Engine.Identities;
using System.Threading.Tasks;

namespace PrilaNia.Engine.Events.IntermediateEvents
{
    internal sealed class IntermediateEventApiClient : IIntermediateEventApiClient
    {
        private readonly IApiClient apiClient;
        private readonly IIdentityAccessor identityAccessor;

        public IntermediateEventApiClient(IApiClient apiClient, IIdentityAccessor identityAccessor)
        {
            this.apiClient = apiClient;
            this.identityAccessor = identityAccessor;
        }

        public async Task<IntermediateEvent> GetIntermediateEvent(System.Threading.CancellationToken cancellationToken = default)
        {
            // The caller's cancellation token reaches the send by travelling on the request itself
            // as StopToken.
            var request = new IntermediateThrowEventTriggeredRequest { StopToken = cancellationToken };

            return await apiClient.SendAsync<IntermediateEvent>(identityAccessor.Identity, request);
        }
    }
}
