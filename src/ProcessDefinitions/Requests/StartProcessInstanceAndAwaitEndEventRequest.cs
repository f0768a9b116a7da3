/*
 * Starts a process instance by POST to {models base}/{escaped model ID}/start. The JSON body names
 * the model, an optional start event, the correlation ID, the caller ID and the initial token,
 * with a returnOption of 2. The reply is read as a response carrying an end event ID and a token
 * payload.
 */
using PrilaNia.Engine.ApiClient;
using System;
using System.Net.Http;

namespace PrilaNia.Engine.ProcessDefinitions.Requests
{
    public sealed class StartProcessInstanceAndAwaitEndEventRequest : BaseRequest<StartProcessInstanceAndAwaitEndEventResponse>
    {
        public StartProcessInstanceAndAwaitEndEventRequest(string processModelId, string startEventId, string correlationId, string callerId, object initialToken)
        {
            ProcessModelId = processModelId;
            StartEventId = startEventId;
            CorrelationId = correlationId;
            CallerId = callerId;
            // A null token is replaced by an empty object, so the payload always wraps a non-null
            // value.
            InitialToken = initialToken ?? new object();
        }

        public string ProcessModelId { get; }
        public string StartEventId { get; }
        public string CorrelationId { get; }
        public string CallerId { get; }
        public object InitialToken { get; }

        public override void EnsureIsValid()
        {
            if (string.IsNullOrWhiteSpace(ProcessModelId))
            {
                throw new ArgumentException("No process model specified.", nameof(ProcessModelId));
            }
        }

        public override (HttpMethod Method, Uri Uri, object Payload) BuildRequestData()
        {
            var route = BuildUri();

            var requestPayload = BuildRequestPayload();
            return (HttpMethod.Post, route, requestPayload);
        }

        private Uri BuildUri()
        {
            return new Uri($"{Constants.ProcessModelsBaseUri}/" +
                $"{Uri.EscapeDataString(ProcessModelId)}" +
                $"/start", UriKind.Relative);
        }

        private object BuildRequestPayload()
        {
            // Null and empty start event IDs both go out as null. Only an exact empty correlation
            // ID is nulled, so a single space is sent as it is, and callerId passes unchanged.
            return new
            {
                processModelId = ProcessModelId,
                startEventId = !string.IsNullOrEmpty(StartEventId) ? StartEventId : null,
                returnOption = (byte)2,
                correlationId = CorrelationId == string.Empty ? null : CorrelationId,
                callerId = CallerId,
                initialToken = new SerializablePayload(InitialToken)
            };
        }
    }
}
