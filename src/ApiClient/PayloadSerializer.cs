/*
 * Serializes and deserializes payloads with options kept apart from the request serializer's.
 * These use camelCase names and dictionary keys when writing and case-insensitive names when
 * reading. They also write enums as camelCase strings and NoPayload as {}.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PrilaNia.Engine.ApiClient
{
    public sealed class PayloadSerializer : IPayloadSerializer
    {
        private JsonSerializerOptions jsonSerializerOptions;

        public PayloadSerializer()
        {
            jsonSerializerOptions = new JsonSerializerOptions
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                DictionaryKeyPolicy = JsonNamingPolicy.CamelCase,
                PropertyNameCaseInsensitive = true,
                Converters =
                {
                    NoPayloadJsonConverter.Instance,
                    new JsonStringEnumConverter(JsonNamingPolicy.CamelCase)
                }
            };
        }

        public JsonSerializerOptions JsonSerializerOptions
        {
            get => jsonSerializerOptions;
            // Null is rejected, so the serialize calls never run without options. Default is
            // shared, so replacing options on it also changes how ApiRequestSerializer.Default
            // reads accessors and writes wrapped payloads.
            set => jsonSerializerOptions = value
                                           ?? throw new InvalidOperationException("Serializer options are mandatory");
        }

        public void SerializePayload<TTaskPayload>(
            Utf8JsonWriter writer,
            TTaskPayload payload)
        {
            JsonSerializer.Serialize(writer, payload, jsonSerializerOptions);
        }

        public TTaskPayload DeserializePayload<TTaskPayload>(
            string payloadAsJson)
        {
            return JsonSerializer.Deserialize<TTaskPayload>(payloadAsJson, jsonSerializerOptions);
        }

        public static PayloadSerializer Default { get; } = new PayloadSerializer();


    }
}
