/*
 * Keeps a payload as raw JSON text and deserializes it through the payload serializer only when
 * GetPayload is called.
 */
namespace PrilaNia.Engine.ApiClient
{
    internal sealed class PayloadAccessor : IPayloadAccessor
    {
        private readonly IPayloadSerializer payloadSerializer;

        public PayloadAccessor(string rawPayload, IPayloadSerializer payloadSerializer)
        {
            RawPayload = rawPayload;
            this.payloadSerializer = payloadSerializer;
        }

        public string RawPayload { get; }

        /// <summary>
        /// Each call parses RawPayload again, so one payload can be read as several types; the
        /// stored text itself never changes.
        /// </summary>
        public TPayload GetPayload<TPayload>()
        {
            return payloadSerializer.DeserializePayload<TPayload>(RawPayload);
        }

        public override string ToString()
        {
            return RawPayload;
        }
    }
}
