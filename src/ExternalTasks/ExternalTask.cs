/*
 * Data object for one external task as exchanged with the engine. The API client reads lists of it
 * from fetch-and-lock responses and passes it back when finishing a task or extending its lock.
 * The handler wrapper, the dispatcher and the lock extension scheduler read its ids, topic,
 * payload and lock expiry.
 */
using System;
using System.Text.Json.Serialization;
using PrilaNia.Engine.ApiClient;
using PrilaNia.Engine.Identities;

namespace PrilaNia.Engine.ExternalTasks
{
    /// <summary>
    /// Primitive, serializable version of an external task.
    /// </summary>
    public sealed class ExternalTask
    {
        public ExternalTask()
        {
            // Starts out anonymous so Identity is not null before it is deserialized or assigned.
            Identity = AnonymousIdentity.Instance;
        }

        public string Id { get; set; }

        public string WorkerId { get; set; }

        public string Topic { get; set; }

        public string FlowNodeInstanceId { get; set; }

        public string CorrelationId { get; set; }

        public string ProcessModelId { get; set; }

        public string ProcessInstanceId { get; set; }

        /// <summary>
        /// Mapped to the JSON property ownerId, not to the property name.
        /// </summary>
        [JsonPropertyName("ownerId")] 
        public IIdentityReference Identity { get; set; }

        public IPayloadAccessor Payload { get; set; }

        public DateTime? LockExpirationTime { get; set; }

        public DateTime CreatedAt { get; set;  }
    }
}
