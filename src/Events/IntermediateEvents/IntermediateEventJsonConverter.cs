/*
 * Polymorphic converter for IntermediateEvent. Reading buffers the JSON value, switches on its
 * eventType string and deserializes the same text again as Signal or Message. Writing serializes
 * the concrete type and emits the result as a string value.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PrilaNia.Engine.Events.IntermediateEvents
{
    internal sealed class IntermediateEventJsonConverter : JsonConverter<IntermediateEvent>
    {
        public override IntermediateEvent Read(
            ref Utf8JsonReader reader,
            System.Type typeToConvert,
            JsonSerializerOptions options)
        {
            using var jsonDocument = JsonDocument.ParseValue(ref reader);

            var eventType = jsonDocument.RootElement.GetProperty("eventType").GetString();
            // The element is turned back into text so the concrete type can be deserialized with
            // the same options; this converter targets IntermediateEvent exactly, so Signal and
            // Message do not route back into it.
            var rawElement = jsonDocument.RootElement.ToString();
            
            // Any other eventType, including null, throws NotSupportedException; a missing
            // eventType property has already failed in GetProperty.
            return eventType switch
            {
                "signalEvent" => JsonSerializer.Deserialize<Signal>(rawElement, options),
                "messageEvent" => JsonSerializer.Deserialize<Message>(rawElement, options),
                _ => throw new System.NotSupportedException($"Event type `{ eventType }` is not supported.")
            };
        }

        public override void Write(Utf8JsonWriter writer, IntermediateEvent value, JsonSerializerOptions options)
        {
            var rawEvent = value switch
            {
                Signal s => JsonSerializer.Serialize(s, options),
                Message m => JsonSerializer.Serialize(m, options),
                _ => throw new System.NotSupportedException($"Type `{ value.GetType() }` is not supported.")
            };

            // The output is a JSON string token holding the serialized object text, not a nested
            // object.
            writer.WriteStringValue(rawEvent);
        }
    }
}
