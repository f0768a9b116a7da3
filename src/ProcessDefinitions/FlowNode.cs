/*
 * Models one flow node deserialized from JSON, where the flowNodeType field fills Type.
 */
using System.Text.Json.Serialization;

namespace PrilaNia.Engine.ProcessDefinitions
{
    public sealed class FlowNode
    {
        public string Id { get; set; }

        public string Name { get; set; }

        [JsonPropertyName("flowNodeType")]
        public FlowNodeType Type { get; set; }

        public override string ToString()
        {
            // A null Name prints as ?, so Id Task_1 gives "? (Task_1)".
            return (Name ?? "?") + " (" + Id + ")";
        }
    }
}
