/*
 * Plugs DataAccessor into the shared accessor-reading logic, so properties typed IDataAccessor are
 * read as raw JSON text together with the payload serializer.
 */
using System.Text.Json.Serialization;

namespace PrilaNia.Engine.ApiClient
{
    internal sealed class DataAccessorJsonConverter: AccessorJsonConverterBase<IDataAccessor, DataAccessor>
    {
        public DataAccessorJsonConverter(IPayloadSerializer payloadSerializer)
            : base(payloadSerializer)
        {
        }

        protected override IDataAccessor CreateAccessor(string stringifiedPayload, IPayloadSerializer payloadSerializer)
        {
            return new DataAccessor(stringifiedPayload, payloadSerializer);
        }
    }
}
