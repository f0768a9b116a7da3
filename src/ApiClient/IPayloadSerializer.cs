/*
 * Writes a payload into an existing JSON writer, so it can sit inside a larger document, and reads
 * a payload from JSON text.
 */
using System.Text.Json;

namespace PrilaNia.Engine.ApiClient
{
    public interface IPayloadSerializer
    {
        void SerializePayload<TTaskPayload>(
            Utf8JsonWriter writer,
            TTaskPayload payload);

        TTaskPayload DeserializePayload<TTaskPayload>(
            string payloadAsJson);
    }
}
