/*
 * Sends signal and message triggers to the engine. Each overload wraps its arguments in a
 * TriggerSignalRequest or TriggerMessageRequest, reads the current identity, and passes both to
 * the shared API client with NoPayload as the expected response. The identity is read from the
 * accessor on every call, not captured at construction, so each trigger uses whatever identity the
 * accessor holds at that moment.
 */
using System.Threading.Tasks;
using PrilaNia.Engine.ApiClient;
using PrilaNia.Engine.Events.Requests;
using PrilaNia.Engine.Identities;

namespace PrilaNia.Engine.Events
{
    internal sealed class EventApiClient : IEventApiClient
    {
        private readonly IApiClient apiClient;
        private readonly IIdentityAccessor identityAccessor;

        public EventApiClient(IApiClient apiClient, IIdentityAccessor identityAccessor)
        {
            this.apiClient = apiClient;
            this.identityAccessor = identityAccessor;
        }

        /// <summary>
        /// Signal without a correlation id; the request object alone decides where and how it is
        /// sent.
        /// </summary>
        public async Task TriggerSignalAsync(string signalName, object payload)
        {
            var request = new TriggerSignalRequest(signalName, payload);
            var identity = identityAccessor.Identity;
            // Awaiting here lets errors from the API client reach the caller of this method.
            await apiClient.SendAsync<NoPayload>(identity, request);
        }
        
        /// <summary>
        /// Same as the plain signal overload, plus a caller-chosen correlation id passed into the
        /// request.
        /// </summary>
        public async Task TriggerSignalAsync(string signalName, string customCorrelationId, object payload)
        {
            var request = new TriggerSignalRequest(signalName, customCorrelationId, payload);
            var identity = identityAccessor.Identity;
            await apiClient.SendAsync<NoPayload>(identity, request);
        }
        
        public async Task TriggerMessageAsync(string messageName, object payload)
        {
            var request = new TriggerMessageRequest(messageName, payload);
            var identity = identityAccessor.Identity;
            await apiClient.SendAsync<NoPayload>(identity, request);
        }

        /// <summary>
        /// Passes the process instance id through to the request unchanged.
        /// </summary>
        public async Task TriggerMessageAsync(string messageName, string processInstanceId, object payload)
        {
            var request = new TriggerMessageRequest(messageName, processInstanceId, payload);
            var identity = identityAccessor.Identity;
            await apiClient.SendAsync<NoPayload>(identity, request);
        }
        
        /// <summary>
        /// Widest message overload, carrying both the process instance id and a custom correlation
        /// id.
        /// </summary>
        public async Task TriggerMessageAsync(string messageName, string processInstanceId, string customCorrelationId, object payload)
        {
            var request = new TriggerMessageRequest(messageName, processInstanceId, customCorrelationId, payload);
            var identity = identityAccessor.Identity;
            await apiClient.SendAsync<NoPayload>(identity, request);
        }
    }
}
