/*
 * Represents one flow node instance as received from the engine. JSON names are overridden for the
 * type, name and lane properties, and equality and hashing rest only on FlowNodeInstanceId.
 */
using System;
using System.Text.Json.Serialization;

namespace PrilaNia.Engine.FlowNodeInstances
{
#nullable disable
    public sealed class FlowNodeInstance
    {
        public string FlowNodeInstanceId { get; set; }

        public string FlowNodeId { get; set; }

        [JsonPropertyName("flowNodeType")]
        public ProcessDefinitions.FlowNodeType Type { get; set; }

        [JsonPropertyName("flowNodeName")]
        public string Name { get; set; }

        [JsonPropertyName("flowNodeLane")]
        public string LaneName { get; set; }

        public string CorrelationId { get; set; }

        public string ProcessModelId { get; set; }

        public string ProcessInstanceId { get; set; }

        public FlowNodeInstanceState State { get; set; }

        public Tokens Tokens { get; set; }

        public string EventName { get; set; }

        public string EventType { get; set; }

        /// <summary>
        /// Two objects with the same FlowNodeInstanceId are equal even if every other property
        /// differs, so a HashSet given both keeps only the first.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is FlowNodeInstance instance &&
                    instance.FlowNodeInstanceId == FlowNodeInstanceId;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(FlowNodeInstanceId);
        }
    }
}
