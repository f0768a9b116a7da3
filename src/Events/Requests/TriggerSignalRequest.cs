/*
 * Builds the POST that triggers a named signal, optionally tagged with a custom correlation id in
 * the query string.
 */
using PrilaNia.Engine.ApiClient;
using System;
using System.Net.Http;

namespace PrilaNia.Engine.Events.Requests
{
    internal sealed class TriggerSignalRequest
        : BaseRequest<NoPayload>
    {
        private readonly string signalName;
        private readonly string customCorrelationId;
        private readonly object payload;

        public TriggerSignalRequest(string signalName, object payload)
        {
            this.signalName = signalName;
            this.payload = payload;
        }
        
        public TriggerSignalRequest(string signalName, string customCorrelationId, object payload)
        {
            this.signalName = signalName;
            this.customCorrelationId = customCorrelationId;
            this.payload = payload;
        }

        public override (HttpMethod, Uri, object) BuildRequestData()
        {
            var uri = BuildUri();

            // A null payload is replaced by NoPayload.Instance before wrapping.
            var requestPayload = new SerializablePayload(payload ?? NoPayload.Instance);

            return (HttpMethod.Post, uri, requestPayload);
        }

        private Uri BuildUri()
        {
            var uriString = $"{Constants.SignalsBaseUri}/{signalName}/trigger";
            // Only the three-argument constructor sets the id; for example, name Start with id "a
            // b" yields {SignalsBaseUri}/Start/trigger?custom_correlation_id=a%20b.
            if (customCorrelationId != null)
            {
                uriString += $"?custom_correlation_id={Uri.EscapeDataString(customCorrelationId)}";
            }
            
            return new Uri(uriString, UriKind.Relative);
        }
    }
}
