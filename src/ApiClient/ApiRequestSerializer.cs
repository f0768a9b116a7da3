/*
 * Turns request bodies into JSON and response streams into typed objects with one shared set of
 * options. Property names are camelCase in both directions, and the converter list decides how
 * accessors, identities, flow node types, enums, intermediate events and exceptions are handled.
 * The three payload converters hold the same payload serializer, so accessors and wrapped payloads
 * follow its options rather than these.
 */
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using PrilaNia.Engine.Events.IntermediateEvents;
using PrilaNia.Engine.Identities;

namespace PrilaNia.Engine.ApiClient
{
    public sealed class ApiRequestSerializer : IApiRequestSerializer
    {
        private readonly JsonSerializerOptions jsonSerializerOptions;

        public static ApiRequestSerializer Default { get; } = new ApiRequestSerializer(PayloadSerializer.Default);

        public ApiRequestSerializer(IPayloadSerializer payloadSerializer)
        {
            // System.Text.Json uses the first converter in this list that accepts a type, so
            // FlowNodeTypeJsonConverter has to stay ahead of JsonStringEnumConverter. If the order
            // were swapped, FlowNodeType would be written as a camelCase member name instead of
            // its bpmn string.
            jsonSerializerOptions = new JsonSerializerOptions
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                Converters =
                {
                    new PayloadAccessorJsonConverter(payloadSerializer),
                    new DataAccessorJsonConverter(payloadSerializer),
                    new SerializablePayloadJsonConverter(payloadSerializer),
                    FlowNodeTypeJsonConverter.Instance,
                    new IdentityJsonConverter(),
                    new IdentityReferenceJsonConverter(),
                    new JsonStringEnumConverter(JsonNamingPolicy.CamelCase),
                    new IntermediateEventJsonConverter(),
                    new ExceptionToErrorDetailsJsonConverter()
                }
            };
        }
        
        public string SerializeRequestBody<TRequestBody>(TRequestBody payload)
        {
            return JsonSerializer.Serialize(payload, jsonSerializerOptions);
        }
        
        public async Task<TResponseBody> DeserializeResponseBody<TResponseBody>(Stream payloadStream)
        {
            // No case-insensitive matching is set, so response properties bind only when their
            // names match the camelCase form. The stream is not disposed here.
            return await JsonSerializer.DeserializeAsync<TResponseBody>(payloadStream, jsonSerializerOptions);
        }
    }
}
