/*
 * Asks the engine for up to MaxTasks tasks on one topic and locks them for this worker. The topic
 * and payload filter are copied from the task specification at construction. EnsureIsValid checks
 * the worker id, topic and both durations. BuildRequestData then produces a POST to the
 * fetch_and_lock path whose body uses snake_case keys and integer milliseconds.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using PrilaNia.Engine.ApiClient;

namespace PrilaNia.Engine.ExternalTasks.Requests
{
    public sealed class FetchAndLockRequest : BaseRequest<IReadOnlyList<ExternalTask>>
    {
        /// <summary>
        /// The specification is dereferenced immediately, so a null specification throws here
        /// rather than in EnsureIsValid.
        /// </summary>
        public FetchAndLockRequest(string workerId, ExternalTaskSpecification taskSpecification, int maxTasksToFetch, TimeSpan longPollingTimeout, TimeSpan lockDuration, CancellationToken stopToken = default)
        {
            WorkerId = workerId;
            TopicName = taskSpecification.Topic;
            MaxTasks = maxTasksToFetch;
            LongPollingTimeout = longPollingTimeout;
            LockDuration = lockDuration;
            PayloadFilter = taskSpecification.PayloadFilter;
            StopToken = stopToken;
        }

        public string WorkerId { get; }

        public string TopicName { get; }

        public int MaxTasks { get; }

        public TimeSpan LongPollingTimeout { get; }

        public TimeSpan LockDuration { get; }

        public string PayloadFilter { get; }

        public override void EnsureIsValid()
        {
            // Only null is rejected here, so an empty worker id passes; the topic, by contrast,
            // must contain non-whitespace text.
            if (WorkerId == null)
                throw new ArgumentException("Worker ID is not supplied.", nameof(WorkerId));

            if (string.IsNullOrWhiteSpace(TopicName))
                throw new ArgumentException("Topic is not supplied.", nameof(TopicName));

            if (LongPollingTimeout <= TimeSpan.Zero)
                throw new ArgumentException("Long polling duration must be positive.", nameof(LongPollingTimeout));

            if (LockDuration <= TimeSpan.Zero)
                throw new ArgumentException("Lock duration must be positive.", nameof(LockDuration));
        }

        /// <summary>
        /// Meant to be used after EnsureIsValid, since nothing here checks the fields again.
        /// </summary>
        public override (HttpMethod Method, Uri Uri, object Payload) BuildRequestData()
        {
            Uri requestUri = BuildUri();
            object payload = BuildRequestPayload();
            return (HttpMethod.Post, requestUri, payload);
        }

        private Uri BuildUri()
        {
            var baseUri = Constants.ExternalTasksBaseUri + "/fetch_and_lock";
            return new Uri(baseUri, UriKind.Relative);
        }

        private object BuildRequestPayload()
        {
            // Durations are truncated to whole milliseconds: the 30 second polling default becomes
            // 30000. MaxTasks is not validated and is sent as given, including zero.
            return new
            {
                worker_id = WorkerId,
                topic_name = TopicName,
                max_tasks = MaxTasks,
                long_polling_timeout = (int) LongPollingTimeout.TotalMilliseconds,
                lock_duration = (int) LockDuration.TotalMilliseconds,
                filter_payload_to = PayloadFilter
            };
        }
    }
}
