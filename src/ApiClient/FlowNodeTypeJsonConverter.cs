/*
 * Writes FlowNodeType as its bpmn string and reads it back through FlowNodeTypeConversion, in
 * place of the default numeric or camelCase form.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using PrilaNia.Engine.ProcessDefinitions;

namespace PrilaNia.Engine.ApiClient
{
    internal sealed class FlowNodeTypeJsonConverter : JsonConverter<FlowNodeType>
    {
        public override FlowNodeType Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            // Expects a JSON string token; a JSON null gives a null contract, which FromString
            // rejects with ArgumentException.
            var contract = reader.GetString();
            return FlowNodeTypeConversion.FromString(contract);
        }

        public override void Write(Utf8JsonWriter writer, FlowNodeType value, JsonSerializerOptions options)
        {
            string contract = FlowNodeTypeConversion.ToString(value);
            writer.WriteStringValue(contract);
        }

        /// <summary>
        /// The converter holds no state, so one instance is shared.
        /// </summary>
        public static FlowNodeTypeJsonConverter Instance { get; } = new FlowNodeTypeJsonConverter();
    }
}
