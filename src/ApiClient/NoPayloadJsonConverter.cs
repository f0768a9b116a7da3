/*
 * Writes NoPayload as an empty JSON object and reads any JSON value back as the singleton.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PrilaNia.Engine.ApiClient
{
    internal sealed class NoPayloadJsonConverter : JsonConverter<NoPayload>
    {
        public override NoPayload Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Skip moves past the whole value, nested objects included, which a converter must do
            // before returning; the content is ignored.
            reader.Skip();

            return NoPayload.Instance;
        }

        public override void Write(Utf8JsonWriter writer, NoPayload value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public static NoPayloadJsonConverter Instance { get; } = new NoPayloadJsonConverter();
    }
}
