/*
 * Describes a bodiless GET to BaseUri plus "/info", whose response is read as ApplicationInfo.
 */
using System;
using System.Net.Http;
using PrilaNia.Engine.ApiClient;

namespace PrilaNia.Engine.ApplicationInfo.Requests
{
    public sealed class GetApplicationInfoRequest : BaseRequest<ApplicationInfo>
    {
        public override (HttpMethod Method, Uri Uri, object Payload) BuildRequestData()
        {
            var requestUri = BuildUri();

            // Uses the NoPayload singleton rather than null for a GET without a body.
            return (HttpMethod.Get, requestUri, NoPayload.Instance);
        }

        private Uri BuildUri()
        {
            return new Uri(Constants.BaseUri + "/info", UriKind.Relative);
        }
    }
}
