using System;
using System.Text.Json.Serialization;
using PrilaNia.Engine.ApiClient;

namespace PrilaNia.Engine.UserTasks
{
    /// <summary>
    /// Defits a token that was stored within the flow node instance of a user task at a certain token event.
    /// </summary>
    public sealed class Token
    {
        /// <summary>
        /// Type of the token.
        /// </summary>
        [JsonPropertyName("type")]
        public TokenType Type { get; set; }

        /// <summary>
        /// Time at which this token was created.
        /// </summary>
        [JsonPropertyName("createdAt")]
        public DateTimeOffset CreatedAt { get; set; }

        /// <summary>
        /// The token payload.
        /// </summary>
        [JsonPropertyName("payload")]
        public IPayloadAccessor? Payload { get; set; }
    }
}
