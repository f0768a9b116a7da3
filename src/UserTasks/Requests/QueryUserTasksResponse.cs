/*
 * Shape of the query response: the JSON "flowNodeInstances" array binds to UserTasks, next to the
 * TotalCount the server reports.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace PrilaNia.Engine.UserTasks.Requests
{
    public class QueryUserTasksResponse
    {
        [JsonPropertyName("flowNodeInstances")]
        public IReadOnlyList<UserTask>? UserTasks { get; set; }

        public int TotalCount { get; set; }
    }
}
