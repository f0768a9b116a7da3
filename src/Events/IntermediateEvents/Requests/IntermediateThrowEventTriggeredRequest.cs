/*
 * Describes the GET request for the next triggered intermediate throw event: a relative URI under
 * the notifications long-polling base path and an empty body wrapped in SerializablePayload.
 */
using PrilaNia.Engine.ApiClient;
using System;
using System.Net.Http;

namespace PrilaNia.Engine.Events.IntermediateEvents.Requests
{
    internal sealed class IntermediateThrowEventTriggeredRequest
        : BaseRequest<IntermediateEvent>
    {
        public override (HttpMethod, Uri, object) BuildRequestData()
        {
            var uri = BuildUri();
            var requestPayload = new SerializablePayload(NoPayload.Instance);

            return (HttpMethod.Get, uri, requestPayload);
        }

        private Uri BuildUri()
        {
            return new Uri(
                $"{Constants.NotificationsBaseUri}/intermediate_throw_event_triggered",
                UriKind.Relative);
        }
    }
}
