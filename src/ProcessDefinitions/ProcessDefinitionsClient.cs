/*
 * Exposes process definition operations over the API client: listing definitions, fetching one by
 * definition or model ID, uploading XML and starting process instances. Each method builds a
 * request and attaches the caller's cancellation token as StopToken. It then reads the identity
 * from the accessor at call time and awaits the send with ConfigureAwait(false). The client keeps
 * only its two injected fields, so it imposes no order on calls.
 */
using PrilaNia.Engine.ApiClient;
using PrilaNia.Engine.Identities;
using PrilaNia.Engine.ProcessDefinitions.Requests;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PrilaNia.Engine.ProcessDefinitions
{
    public class ProcessDefinitionsClient : IProcessDefinitionsClient
    {
        private readonly IApiClient apiClient;
        private readonly IIdentityAccessor identityAccessor;

        /// <summary>
        /// There is no fallback accessor here, so a null accessor makes every call fail when it
        /// reads Identity.
        /// </summary>
        public ProcessDefinitionsClient(IApiClient apiClient, IIdentityAccessor identityAccessor)
        {
            this.apiClient = apiClient;
            this.identityAccessor = identityAccessor;
        }

        /// <summary>
        /// The list comes straight from the response, which defaults it to empty; includeXml only
        /// adds a query flag.
        /// </summary>
        public async Task<IReadOnlyList<ProcessDefinition>> GetProcessDefinitionsAsync(CancellationToken cancellationToken = default, bool includeXml = false)
        {
            var request = new GetProcessDefinitionsRequest(includeXml)
            {
                StopToken = cancellationToken
            };

            var identity = identityAccessor.Identity;
            var getProcessDefinitionsResponse = await apiClient.SendAsync(identity, request).ConfigureAwait(false);
            return getProcessDefinitionsResponse.ProcessDefinitions;
        }

        /// <summary>
        /// The request's EnsureIsValid treats a blank processModelId as invalid, and the response
        /// body is the definition itself.
        /// </summary>
        public async Task<ProcessDefinition> GetProcessDefinitionByProcessModelIdAsync(string processModelId, CancellationToken cancellationToken = default, bool includeXml = false)
        {
            var request = new GetProcessDefinitionByProcessModelIdRequest(processModelId, includeXml)
            {
                StopToken = cancellationToken
            };

            var identity = identityAccessor.Identity;
            return await apiClient.SendAsync(identity, request).ConfigureAwait(false);
        }

        public async Task<ProcessDefinition> GetProcessDefinitionByIdAsync(string processDefinitionId, CancellationToken cancellationToken = default, bool includeXml = false)
        {
            var request = new GetProcessDefinitionByIdRequest(processDefinitionId, includeXml)
            {
                StopToken = cancellationToken
            };

            var identity = identityAccessor.Identity;
            return await apiClient.SendAsync(identity, request).ConfigureAwait(false);
        }

        /// <summary>
        /// The explicit NoPayload type argument matches the request's BaseRequest&lt;NoPayload&gt;
        /// result type, and overwriteExisting passes unchanged into the payload.
        /// </summary>
        public async Task UploadProcessDefinitionAsync(string xml, bool overwriteExisting, CancellationToken cancellationToken = default)
        {
            var request = new PersistProcessDefinitionRequest(xml, overwriteExisting)
            {
                StopToken = cancellationToken
            };

            var identity = identityAccessor.Identity;
            await apiClient.SendAsync<NoPayload>(identity, request).ConfigureAwait(false);
        }

        /// <summary>
        /// The empty defaults for startEventId and correlationId are sent as null in the payload. A
        /// null initialToken becomes an empty object before it is wrapped.
        /// </summary>
        public async Task<StartProcessInstanceResponse> StartProcessInstanceAsync(string processModelId, string startEventId = "", object initialToken = null, string correlationId = "", string callerId = "", CancellationToken cancellationToken = default)
        {
            var request = new StartProcessInstanceRequest(processModelId, startEventId, correlationId, callerId, initialToken)
            {
                StopToken = cancellationToken
            };

            var identity = identityAccessor.Identity;
            return await apiClient.SendAsync(identity, request).ConfigureAwait(false);
        }

        /// <summary>
        /// Takes the same inputs as StartProcessInstanceAsync. The request differs only in its
        /// returnOption value, and the response adds EndEventId and TokenPayload.
        /// </summary>
        public async Task<StartProcessInstanceAndAwaitEndEventResponse> StartProcessInstanceAndAwaitEndEventAsync(string processModelId, string startEventId = "", object initialToken = null, string correlationId = "", string callerId = "", CancellationToken cancellationToken = default)
        {
            var request = new StartProcessInstanceAndAwaitEndEventRequest(processModelId, startEventId, correlationId, callerId, initialToken)
            {
                StopToken = cancellationToken
            };

            var identity = identityAccessor.Identity;
            return await apiClient.SendAsync(identity, request).ConfigureAwait(false);
        }
    }
}
