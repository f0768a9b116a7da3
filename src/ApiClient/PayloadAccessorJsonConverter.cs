/*
 * Plugs PayloadAccessor into the shared accessor-reading logic, so properties typed
 * IPayloadAccessor keep their JSON as text together with the payload serializer that reads it
 * later.
 */
using System.Text.Json.Serialization;

namespace PrilaNia.Engine.ApiClient
{
    internal sealed class PayloadAccessorJsonConverter : AccessorJsonConverterBase<IPayloadAccessor, PayloadAccessor>
    {
        public PayloadAccessorJsonConverter(IPayloadSerializer payloadSerializer)
            : base(payloadSerializer)
        {
        }

        protected override IPayloadAccessor CreateAccessor(string stringifiedPayload, IPayloadSerializer payloadSerializer)
        {
            return new PayloadAccessor(stringifiedPayload, payloadSerializer);
        }
    }
}
