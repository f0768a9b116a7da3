using PrilaNia.Engine.ApiClient;
using PrilaNia.Engine.Correlations;
using PrilaNia.Engine.Identities;
using System;
using System.Text.Json.Serialization;

namespace PrilaNia.Engine.ProcessInstances
{
    /// <summary>
    /// Process instance definition
    /// </summary>
    public sealed class ProcessInstance
    {
        /// <summary>
        /// Reference for the internal process instance.
        /// </summary>
        [JsonPropertyName("processInstanceId")]
        public string? Id { get; set; }

        /// <summary>
        /// Id of the parent process instance.
        /// </summary>
        public string? ParentProcessInstanceId { get; set; }

        /// <summary>
        /// CorrelationId of the process instance. This is the most outside.id of a process instance and should be used for correlation on the external side.
        /// </summary>
        public string? CorrelationId { get; set; }

        /// <summary>
        /// Reference for the related process model.
        /// </summary>
        public string? ProcessModelId { get; set; }

        /// <summary>
        /// Name of the related process model.
        /// </summary>
        public string? ProcessModelName { get; set; }

        /// <summary>
        /// Current state of the process instance.
        /// </summary>
        public ProcessState State { get; set; }

        /// <summary>
        /// Hash of the current process instance.
        /// </summary>
        public string? Hash { get; set; }

        /// <summary>
        /// Xml of the process instance.
        /// </summary>
        public string? Xml { get; set; }

        /// <summary>
        /// Error if some occured during the processing of the process instance.
        /// </summary>
        public Error? Error { get; set; }

        /// <summary>
        /// Reference for the user that started this process instance.
        /// </summary>
        [JsonPropertyName("ownerId")]
        public IIdentityReference? Owner { get; set; }

        /// <summary>
        /// Reference for the user that terminated this process instance.
        /// </summary>
        [JsonPropertyName("terminatedByUserId")]
        public IIdentityReference? TerminatedBy { get; set; }

        /// <summary>
        /// Timestamp when the process instance was created.
        /// </summary>
        public DateTimeOffset CreatedAt { get; set; }

        /// <summary>
        /// Timestamp when the process instance was finished.
        /// </summary>
        public DateTimeOffset? FinishedAt { get; set; }

        /// <summary>
        /// Timestamp when the process instance was restarted.
        /// </summary>
        public DateTimeOffset? RestartedAt { get; set; }

        /// <summary>
        /// Duration of the process instance in milliseconds.
        /// </summary>
        public long DurationInMilliseconds { get; set; }

        /// <summary>
        /// Id of the start event from which the start token is retrieved.
        /// </summary>
        public string? StartEventId { get; set; }

        /// <summary>
        /// Token which started the process instance.
        /// </summary>
        public IPayloadAccessor? StartToken { get; set; }

        /// <summary>
        /// Id of the end event from which the end token is retrieved.
        /// </summary>
        public string? EndEventId { get; set; }

        /// <summary>
        /// Token which ended the process instance.
        /// </summary>
        public IPayloadAccessor? EndToken { get; set; }

        /// <summary>
        /// Metadata of the process instance.
        /// </summary>
        public IDataAccessor? Metadata { get; set; }

        /// <summary>
        /// Correlation data of the process instance.
        /// </summary>
        public Correlation? Correlation { get; set; }
    }
}
