/*
 * Reads an identity reference given in JSON as a bare user id string.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using PrilaNia.Engine.Identities;

namespace PrilaNia.Engine.ApiClient
{
    internal sealed class IdentityReferenceJsonConverter : JsonConverter<IIdentityReference>
    {
        public override IIdentityReference Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var userId = JsonSerializer.Deserialize<string>(ref reader, options);

            // A user id equal to the anonymous one maps to the shared anonymous instance; any
            // other id becomes a new SimpleIdentity that carries only UserId and no token.
            return !string.Equals(userId, AnonymousIdentity.Instance.UserId)
                ? new SimpleIdentity {UserId = userId}
                : AnonymousIdentity.Instance;
        }

        public override void Write(Utf8JsonWriter writer, IIdentityReference value, JsonSerializerOptions options)
        {
            throw new NotImplementedException();
        }
    }
}
