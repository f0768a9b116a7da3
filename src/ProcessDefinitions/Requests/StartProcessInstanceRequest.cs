/*
 * Starts a process instance by POST to {models base}/{escaped model ID}/start. It is built like
 * the await-end-event request, except that returnOption is 1 and the reply holds only the instance
 * and correlation IDs.
 */
using PrilaNia.Engine.ApiClient;
using System;
using System.Net.Http;

namespace PrilaNia.Engine.ProcessDefinitions.Requests
{
    public sealed class StartProcessInstanceRequest : BaseRequest<StartProcessInstanceResponse>
    {
        public StartProcessInstanceRequest(string processModelId, string startEventId, string correlationId, string callerId, object initialToken)
        {
            ProcessModelId = processModelId;
            StartEventId = startEventId;
            CorrelationId = correlationId;
            CallerId = callerId;
            // Null becomes an empty object, so SerializablePayload never receives null.
            InitialToken = initialToken ?? new object();
        }

        public string ProcessModelId { get; }
        public string StartEventId { get; }
        public string CorrelationId { get; }
        public string CallerId { get; }
        public object InitialToken { get; }

        public override void EnsureIsValid()
        {
            // A null, empty or whitespace model ID is rejected; the ID feeds both the route and
            // the body.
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
            // Empty or null start event IDs become null, and an empty correlation ID becomes null.
            // The empty callerId default from the client reaches the body as an empty string.
            return new
            {
                processModelId = ProcessModelId,
                startEventId = !string.IsNullOrEmpty(StartEventId) ? StartEventId : null,
                returnOption = (byte)1,
                correlationId = CorrelationId == string.Empty ? null : CorrelationId,
                callerId = CallerId,
                initialToken = new SerializablePayload(InitialToken)
            };
        }
    }
}
