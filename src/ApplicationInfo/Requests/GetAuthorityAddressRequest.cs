/*
 * Describes a bodiless GET to BaseUri plus "/authority", whose response body is read as a plain
 * string.
 */
using System;
using System.Net.Http;
using PrilaNia.Engine.ApiClient;

namespace PrilaNia.Engine.ApplicationInfo.Requests
{
    public sealed class GetAuthorityAddressRequest : BaseRequest<string>
    {
        public override (HttpMethod Method, Uri Uri, object Payload) BuildRequestData()
        {
            var requestUri = BuildUri();

            // Uses the NoPayload singleton rather than null for a GET without a body.
            return (HttpMethod.Get, requestUri, NoPayload.Instance);
        }

        private Uri BuildUri()
        {
            return new Uri(Constants.BaseUri + "/authority", UriKind.Relative);
        }
    }
}
