/*
 * Describes the PUT request that finishes one user task instance. EnsureIsValid rejects a null id
 * or result, and BuildRequestData pairs the escaped instance URI with the result as the request
 * body.
 */
using System;
using System.Net.Http;
using PrilaNia.Engine.ApiClient;

namespace PrilaNia.Engine.UserTasks.Requests
{
    public sealed class FinishUserTaskRequest : BaseRequest<NoPayload>
    {
        public FinishUserTaskRequest(string flowNodeInstanceId, UserTaskResult result)
        {
            FlowNodeInstanceId = flowNodeInstanceId;
            Result = result;
        }

        public string FlowNodeInstanceId { get; }

        public UserTaskResult Result { get; }

        public override void EnsureIsValid()
        {
            if (FlowNodeInstanceId == null)
            {
                throw new ArgumentException("No flow node instance id specified.", nameof(FlowNodeInstanceId));
            }

            if (Result == null)
            {
                throw new ArgumentException("No result specified.", nameof(Result));
            }
        }

        public override (HttpMethod Method, Uri Uri, object Payload) BuildRequestData()
        {
            var relativeUri = BuildUri();

            return (HttpMethod.Put, relativeUri, Result);
        }

        private Uri BuildUri()
        {
            // The id is escaped as a single path segment, so "a/b" becomes
            // "atlas_engine/api/v1/user_tasks/a%2Fb/finish". An empty id is not null, so it gets
            // past EnsureIsValid.
            return new Uri($"{Constants.UserTasksBaseUri}/{Uri.EscapeDataString(FlowNodeInstanceId)}/finish", UriKind.Relative);
        }
    }
}
