/*
 * Reads an identity object from JSON and swaps in the shared anonymous identity when the token
 * matches it, so the result can be compared with AnonymousIdentity.Instance by reference.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using PrilaNia.Engine.Identities;

namespace PrilaNia.Engine.ApiClient
{
    internal sealed class IdentityJsonConverter : JsonConverter<IIdentity>
    {
        public override IIdentity Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Reads the whole object with the same options, so its property names follow the
            // camelCase policy.
            var simpleIdentity = JsonSerializer.Deserialize<SimpleIdentity>(ref reader, options);

            return !string.Equals(AnonymousIdentity.Instance.Token, simpleIdentity.Token)
                ? simpleIdentity
                : AnonymousIdentity.Instance;
        }

        public override void Write(Utf8JsonWriter writer, IIdentity value, JsonSerializerOptions options)
        {
            throw new NotImplementedException();
        }
    }
}
