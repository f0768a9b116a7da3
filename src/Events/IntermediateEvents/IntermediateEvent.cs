/*
 * Abstract shape of an intermediate throw event as delivered by the engine;
 * IntermediateEventJsonConverter maps its eventType field to the concrete Signal or Message type.
 */
using PrilaNia.Engine.ApiClient;
using PrilaNia.Engine.Identities;
using  System.Text.Json.Serialization;

namespace PrilaNia.Engine.Events.IntermediateEvents
{
    internal abstract class IntermediateEvent
    {
        public string EventName { get; set; }
        public string CorrelationId { get; set; }
        public string ProcessDefinitionId { get; set; }
        public string ProcessModelId { get; set; }
        public string ProcessModelName { get; set; }
        public string ProcessInstanceId { get; set; }
        public string FlowNodeId { get; set; }
        public string FlowNodeName { get; set; }
        public string FlowNodeInstanceId { get; set; }

        /// <summary>
        /// Only these two properties rename their JSON fields, to ownerId and currentToken; the
        /// others follow the serializer options.
        /// </summary>
        [JsonPropertyName("ownerId")]
        public IIdentityReference Identity { get; set; }

        [JsonPropertyName("currentToken")]
        public IPayloadAccessor Payload { get; set; }
    }
}
