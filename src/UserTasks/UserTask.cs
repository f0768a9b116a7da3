using System;
using System.Text.Json.Serialization;
using PrilaNia.Engine.ApiClient;

namespace PrilaNia.Engine.UserTasks
{
    /// <summary>
    /// User task definition
    /// </summary>
    public sealed class UserTask
    {
        /// <summary>
        /// Id of the user task as defined in the model.
        /// </summary>
        [JsonPropertyName("flowNodeId")]
        public string? Id { get; set; }

        /// <summary>
        /// Id of the user task instance.
        /// </summary>
        public string? FlowNodeInstanceId { get; set; }

        /// <summary>
        /// Name of the user task as defined in the model.
        /// </summary>
        [JsonPropertyName("flowNodeName")]
        public string? Name { get; set; }

        /// <summary>
        /// Lane that was active when this user task was executed.
        /// </summary>
        [JsonPropertyName("flowNodeLane")]
        public string? LaneName { get; set; }

        /// <summary>
        /// Id of the process instance this user task belongs to.
        /// </summary>
        public string? CorrelationId { get; set; }

        /// <summary>
        /// Id of the process model this user task belongs to.
        /// </summary>
        public string? ProcessModelId { get; set; }

        /// <summary>
        /// Id of the process instance this user task belongs to.
        /// </summary>
        public string? ProcessInstanceId { get; set; }

        /// <summary>
        /// Current state of the user task.
        /// </summary>
        public UserTaskState State { get; set; }

        /// <summary>
        /// Configuration of the user task as defined in the model.
        /// </summary>
        [JsonPropertyName("userTaskConfig")]
        public UserTaskData? Configuration { get; set; }

        /// <summary>
        /// Contains token payload which was stored when this user task was entered.
        /// </summary>
        [Obsolete("Please use 'Tokens[TokenType.OnEnter]?.Payload' instead.")]
        public IPayloadAccessor? Payload => Tokens?[TokenType.OnEnter]?.Payload;

        /// <summary>
        /// Contains token payload which was stored during different token events.
        /// </summary>
        [JsonPropertyName("tokens")]
        public Tokens? Tokens { get; set; }

        /// <inheritdoc />
        public override bool Equals(object? obj)
        {
            // Equality uses only the model id, the process instance id and the correlation id. Two
            // instances of the same flow node in one process instance compare equal even when
            // their FlowNodeInstanceId differs. GetHashCode combines the same three fields so that
            // the two stay consistent.
            return obj is UserTask userTask &&
                               userTask.Id == Id &&
                               userTask.ProcessInstanceId == ProcessInstanceId &&
                               userTask.CorrelationId == CorrelationId;
        }

        /// <inheritdoc />
        public override int GetHashCode() => HashCode.Combine(Id, ProcessInstanceId, CorrelationId);
    }
}
