/*
 * Wraps any object so that it is written with the payload serializer's options instead of those of
 * the surrounding request.
 */
namespace PrilaNia.Engine.ApiClient
{
    public sealed class SerializablePayload
    {
        public SerializablePayload(object actualPayload)
        {
            ActualPayload = actualPayload;
        }

        public object ActualPayload { get; }
    }
}
