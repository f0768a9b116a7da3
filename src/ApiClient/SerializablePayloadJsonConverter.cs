/*
 * Writes a SerializablePayload by handing its inner object to the payload serializer.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PrilaNia.Engine.ApiClient
{
    internal sealed class SerializablePayloadJsonConverter : JsonConverter<SerializablePayload>
    {
        private readonly IPayloadSerializer payloadSerializer;

        public SerializablePayloadJsonConverter(IPayloadSerializer payloadSerializer)
        {
            this.payloadSerializer = payloadSerializer;
        }

        public override SerializablePayload Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            throw new NotImplementedException();
        }

        public override void Write(Utf8JsonWriter writer, SerializablePayload value, JsonSerializerOptions options)
        {
            // Writes into the same writer, so the payload lands in place in the request JSON but
            // follows the payload options, e.g. camelCase dictionary keys, which the request
            // options do not set.
            payloadSerializer.SerializePayload(writer, value.ActualPayload);
        }
    }
}
