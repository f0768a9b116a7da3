/*
 * Lists process definitions with a GET that has no body, sent to the definitions base URI and
 * carrying only the includeXml flag.
 */
using System;
using System.Net.Http;
using PrilaNia.Engine.ApiClient;

namespace PrilaNia.Engine.ProcessDefinitions.Requests
{
    public sealed class GetProcessDefinitionsRequest : BaseRequest<GetProcessDefinitionsResponse>
    {
        public GetProcessDefinitionsRequest(bool includeXml)
        {
            IncludeXml = includeXml;
        }

        public override (HttpMethod Method, Uri Uri, object Payload) BuildRequestData()
        {
            var route = BuildUri();
            return (HttpMethod.Get, route, NoPayload.Instance);
        }

        public bool IncludeXml { get; }

        private Uri BuildUri()
        {
            // The flag renders as includeXml=True or includeXml=False, which escaping leaves
            // unchanged.
            var route = Constants.ProcessDefinitionsBaseUri +
                $"?includeXml={Uri.EscapeDataString(IncludeXml.ToString())}";
            return new Uri(route, UriKind.Relative);
        }
    }
}
