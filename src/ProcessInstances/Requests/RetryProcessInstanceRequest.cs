/*
 * Builds the PUT that retries one process instance, at base/{id}/retry with no body, after
 * checking that an id was given.
 */
using PrilaNia.Engine.ApiClient;
using System;
using System.Net.Http;

namespace PrilaNia.Engine.ProcessInstances.Requests
{
    public sealed class RetryProcessInstanceRequest : BaseRequest<NoPayload>
    {
        public RetryProcessInstanceRequest(string processInstanceId)
        {
            ProcessInstanceId = processInstanceId;
        }

        public string ProcessInstanceId { get; }

        public override void EnsureIsValid()
        {
            // Null, empty or whitespace-only ids are rejected with ArgumentException.
            if (string.IsNullOrWhiteSpace(ProcessInstanceId))
            {
                throw new ArgumentException("No process instance specified.", nameof(ProcessInstanceId));
            }
        }

        public override (HttpMethod Method, Uri Uri, object Payload) BuildRequestData()
        {
            // The id is inserted into the path as given, without escaping.
            var uri = new Uri(Constants.ProcessInstancesBaseUri + "/" + ProcessInstanceId + "/retry", UriKind.Relative);

            return (HttpMethod.Put, uri, NoPayload.Instance);
        }
    }
}
