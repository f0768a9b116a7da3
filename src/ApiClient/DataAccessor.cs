/*
 * Holds a JSON value as text and turns it into a caller-chosen type on demand through the payload
 * serializer.
 */
namespace PrilaNia.Engine.ApiClient
{
    internal sealed class DataAccessor : IDataAccessor
    {
        private readonly IPayloadSerializer payloadSerializer;

        public DataAccessor(string stringifiedData, IPayloadSerializer payloadSerializer)
        {
            StringifiedData = stringifiedData;
            this.payloadSerializer = payloadSerializer;
        }

        public string StringifiedData { get; }

        /// <summary>
        /// Parses the stored text on each call with nothing cached, so the same data can be read as
        /// different types.
        /// </summary>
        public TData GetData<TData>()
        {
            return payloadSerializer.DeserializePayload<TData>(StringifiedData);
        }

        public override string ToString()
        {
            return StringifiedData;
        }
    }   
}
