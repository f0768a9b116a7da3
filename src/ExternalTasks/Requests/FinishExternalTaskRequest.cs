/*
 * Reports the outcome of a handled external task. The runtime type of the result picks the
 * endpoint. A SuccessResult becomes a PUT to the task's finish path with its payload wrapped as
 * variables. An ErrorResult becomes a PUT to the task's error path with the error result itself as
 * the body. Both bodies carry the task's worker id.
 */
using System;
using System.Net.Http;
using PrilaNia.Engine.ApiClient;

namespace PrilaNia.Engine.ExternalTasks.Requests
{
    public sealed class FinishExternalTaskRequest : BaseRequest<NoPayload>
    {
        public FinishExternalTaskRequest(ExternalTask externalTask, ExternalTaskResult result)
        {
            ExternalTask = externalTask;
            Result = result;
        }

        public ExternalTask ExternalTask { get; }
        
        public ExternalTaskResult Result { get; }

        public override void EnsureIsValid()
        {
            if (ExternalTask == null)
                throw new ArgumentException("No external task specified.", nameof(ExternalTask));

            if (Result == null)
                throw new ArgumentException("No result specified.", nameof(Result));
        }

        public override (HttpMethod Method, Uri Uri, object Payload) BuildRequestData()
        {
            // Any other ExternalTaskResult subclass reaches the default branch and throws; since
            // the base constructor is internal, only types in this assembly can get here.
            switch (Result)
            {
                case SuccessResult successResult:
                    return BuildRequestData(successResult);
                case ErrorResult errorResult:
                    return BuildRequestData(errorResult);
                default:
                    throw new NotSupportedException("Result is not of known type.");
            }
        }

        private (HttpMethod httpMethod, Uri requestUri, object payload) BuildRequestData(SuccessResult successResult)
        {
            // Escaping keeps the task id a single path segment.
            var relativeUriString = Constants.ExternalTasksBaseUri + $"/{Uri.EscapeDataString(ExternalTask.Id)}/finish";
            var requestUri = new Uri(relativeUriString, UriKind.Relative);

            // A handler that returned null yields NoPayload.Instance here, because SuccessResult
            // replaces null on construction.
            var payload = new
            {
                worker_id = ExternalTask.WorkerId,
                variables = new SerializablePayload(successResult.Payload)
            };

            return (HttpMethod.Put, requestUri, payload);
        }
        
        private (HttpMethod httpMethod, Uri requestUri, object payload) BuildRequestData(ErrorResult errorResult)
        {
            var relativeUriString = Constants.ExternalTasksBaseUri + $"/{Uri.EscapeDataString(ExternalTask.Id)}/error";
            var requestUri = new Uri(relativeUriString, UriKind.Relative);

            // The whole ErrorResult goes into the body, so the code, the message and the exception
            // object are all passed to the API client.
            var payload = new
            {
                worker_id = ExternalTask.WorkerId,
                error = errorResult
            };

            return (HttpMethod.Put, requestUri, payload);
        }
    }
}
