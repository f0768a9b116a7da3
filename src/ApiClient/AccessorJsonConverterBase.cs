/*
 * Reads any JSON value into an accessor object that keeps the value as JSON text, so the caller
 * picks the concrete type later. Subclasses only supply CreateAccessor; the base parses the value,
 * turns it back into a string and passes that string on with the payload serializer given to the
 * constructor.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PrilaNia.Engine.ApiClient
{
    internal abstract class AccessorJsonConverterBase<TAccessorInterface, TAccessor> : JsonConverter<TAccessorInterface>
        where TAccessor : TAccessorInterface
    {
        private readonly IPayloadSerializer payloadSerializer;

        public AccessorJsonConverterBase(IPayloadSerializer payloadSerializer)
        {
            this.payloadSerializer = payloadSerializer;
        }

        public override TAccessorInterface Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            // ParseValue consumes the whole current value, nested parts included, and leaves the
            // reader past it, as a converter must. The using returns the document's pooled memory
            // once the text has been produced.
            using var jsonDocument = JsonDocument.ParseValue(ref reader);
            var stringifiedData = JsonSerializer.Serialize(jsonDocument.RootElement, options);

            return CreateAccessor(stringifiedData, payloadSerializer);
        }

        protected abstract TAccessorInterface CreateAccessor(string stringifiedPayload, IPayloadSerializer payloadSerializer);

        public override void Write(Utf8JsonWriter writer, TAccessorInterface value, JsonSerializerOptions options)
        {
            throw new NotImplementedException();
        }
    }
}
