/*
 * Builds the PUT that terminates one process instance, at base/{id}/terminate with no body.
 */
using PrilaNia.Engine.ApiClient;
using System;
using System.Net.Http;

namespace PrilaNia.Engine.ProcessInstances.Requests
{
    public sealed class TerminateProcessInstanceRequest : BaseRequest<NoPayload>
    {
        public TerminateProcessInstanceRequest(string processInstanceId)
        {
            ProcessInstanceId = processInstanceId;
        }

        public string ProcessInstanceId { get; }

        public override void EnsureIsValid()
        {
			// An id of null, "" or "  " fails this check with ArgumentException.
			if (string.IsNullOrWhiteSpace(ProcessInstanceId))
			{
				throw new ArgumentException("No process instance specified.", nameof(ProcessInstanceId));
			}
		}

		public override (HttpMethod Method, Uri Uri, object Payload) BuildRequestData()
		{
			// Concatenated without escaping, so the id appears in the path exactly as passed.
			var uri = new Uri(Constants.ProcessInstancesBaseUri + "/" + ProcessInstanceId + "/terminate", UriKind.Relative);

			return (HttpMethod.Put, uri, NoPayload.Instance);
		}
    }
}
