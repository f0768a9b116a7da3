/*
 * Holds a process definition as a plain data object; System.Text.Json reads and writes its id and
 * name under the keys "processModelId" and "processModelName".
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PrilaNia.Engine.ProcessDefinitions
{
    public sealed class ProcessModel
    {
        [JsonPropertyName("processModelId")] public string Id { get; set; }
        [JsonPropertyName("processModelName")] public string Name { get; set; }
        public bool IsExecutable { get; set; }
        
        /// <summary>
        /// A model built without setting these collections gets empty ones rather than null.
        /// </summary>
        public IReadOnlyCollection<FlowNode> FlowNodes { get; set; } = Array.Empty<FlowNode>();
        public IReadOnlyCollection<FlowNode> StartEvents { get; set; } = Array.Empty<FlowNode>();
        public IReadOnlyCollection<FlowNode> EndEvents { get; set; } = Array.Empty<FlowNode>();
        public IReadOnlyDictionary<string, string> CustomProperties { get; set; } = new Dictionary<string, string>();

        public override string ToString()
        {
            // A null Name prints as "?" and a null Id as nothing, so Id "a1" with no name gives "?
            // (a1)".
            return (Name ?? "?") + " (" + Id + ")";
        }
    }
}
