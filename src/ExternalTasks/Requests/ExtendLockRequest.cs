/*
 * Extends the lock on a fetched external task. EnsureIsValid requires a task and a positive
 * duration, and BuildRequestData then builds a PUT to that task's extend_lock path carrying the
 * task's worker id and the duration in whole milliseconds. The cancellation token passed in is
 * kept as the request's StopToken.
 */
using System;
using System.Net.Http;
using PrilaNia.Engine.ApiClient;

namespace PrilaNia.Engine.ExternalTasks.Requests
{
    public sealed class ExtendLockRequest : BaseRequest<NoPayload>
    {
        public ExternalTask ExternalTask { get; }
        
        public TimeSpan AdditionalDuration { get; }

        public ExtendLockRequest(ExternalTask externalTask, TimeSpan additionalDuration, System.Threading.CancellationToken cancellationToken)
        {
            ExternalTask = externalTask;
            AdditionalDuration = additionalDuration;
            StopToken = cancellationToken;
        }

        public override void EnsureIsValid()
        {
            if (ExternalTask == null)
                throw new ArgumentException("No external task specified.", nameof(ExternalTask));

            if (AdditionalDuration <= TimeSpan.Zero)
                throw new ArgumentException("Additional duration must be positive.", nameof(AdditionalDuration));
        }

        public override (HttpMethod Method, Uri Uri, object Payload) BuildRequestData()
        {
            var requestUri = BuildUri();
            var payload = BuildRequestPayload();
            return (HttpMethod.Put, requestUri, payload);
        }

        private Uri BuildUri()
        {
            // Escaping keeps the id one path segment: an id "a/b" is sent as "a%2Fb".
            var relativeUriString = Constants.ExternalTasksBaseUri + $"/{Uri.EscapeDataString(ExternalTask.Id)}/extend_lock";
            return new Uri(relativeUriString, UriKind.Relative);
        }

        private object BuildRequestPayload()
        {
            // The cast truncates fractional milliseconds, so a duration of 90.7 ms is sent as 90.
            return new
            {
                worker_id = ExternalTask.WorkerId,
                new_duration = (int)AdditionalDuration.TotalMilliseconds
            };
        }
    }
}
