/*
 * Builds a POST request that triggers a named message event, optionally narrowed by a process
 * instance id and a custom correlation id sent as query parameters. BuildRequestData composes a
 * relative URI under Constants.MessagesBaseUri and wraps the payload in SerializablePayload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using PrilaNia.Engine.ApiClient;

namespace PrilaNia.Engine.Events.Requests
{
    /// <summary>
    /// Triggers one or more message events with a given payload.
    /// </summary>
    public sealed class TriggerMessageRequest : BaseRequest<NoPayload>
    {
        private readonly string messageName;
        /// <summary>
        /// A null value leaves the matching query parameter out of the URI.
        /// </summary>
        private readonly string? processInstanceId;
        private readonly string? customCorrelationId;
        private readonly object? payload;

        public TriggerMessageRequest(string messageName, object? payload)
        {
            this.messageName = messageName;
            this.payload = payload;
        }

        public TriggerMessageRequest(string messageName, string processInstanceId, object? payload)
        {
            this.messageName = messageName;
            this.processInstanceId = processInstanceId;
            this.payload = payload;
        }

        public TriggerMessageRequest(
            string messageName, string processInstanceId, string? customCorrelationId, object? payload)
        {
            this.messageName = messageName;
            this.processInstanceId = processInstanceId;
            this.customCorrelationId = customCorrelationId;
            this.payload = payload;
        }

        public override void EnsureIsValid()
        {
            // Only the message name is checked; the optional ids are not validated.
            if (string.IsNullOrEmpty(this.messageName))
                throw new ArgumentException("No message name specified.", nameof(this.messageName));
        }

        public override (HttpMethod Method, Uri Uri, object? Payload) BuildRequestData()
        {
            var uri = this.BuildUri();

            // A null payload is replaced by NoPayload.Instance, so a wrapped body object is always
            // sent.
            var serializablePayload = new SerializablePayload(this.payload ?? NoPayload.Instance);

            return (HttpMethod.Post, uri, serializablePayload);
        }

        private Uri BuildUri()
        {
            var uriBuilder = new StringBuilder();

            // The name is escaped as a path segment, so "order paid" becomes "order%20paid".
            uriBuilder.Append(Constants.MessagesBaseUri + "/" + Uri.EscapeDataString(this.messageName) + "/trigger");

            var queryParts = new List<string>();

            // The checks are for null only, so an empty id still adds a parameter with an empty
            // value.
            if (this.processInstanceId != null)
                queryParts.Add("process_instance_id=" + Uri.EscapeDataString(this.processInstanceId));

            if (this.customCorrelationId != null)
                queryParts.Add("custom_correlation_id=" + Uri.EscapeDataString(this.customCorrelationId));

            // With both ids set to "a" and "b", this appends
            // "?process_instance_id=a&custom_correlation_id=b".
            if (queryParts.Any())
                uriBuilder.Append("?" + string.Join("&", queryParts));

            return new Uri(uriBuilder.ToString(), UriKind.Relative);
        }
    }
}
