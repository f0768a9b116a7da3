/*
 * One token on a flow node instance, bound to the JSON fields type, createdAt and payload; the
 * payload may be null.
 */
using System;
using System.Text.Json.Serialization;
using PrilaNia.Engine.ApiClient;

namespace PrilaNia.Engine.FlowNodeInstances
{
    public sealed class Token
    {
        [JsonPropertyName("type")]
        public TokenType Type { get; set; }
        
        [JsonPropertyName("createdAt")]
        public DateTimeOffset CreatedAt { get; set; }
        
        [JsonPropertyName("payload")]
        public IPayloadAccessor? Payload { get; set; }
    }
}
