/*
 * Fetches one process definition by its ID with a GET to the definitions base URI plus the escaped
 * ID, optionally asking for the XML.
 */
using PrilaNia.Engine.ApiClient;
using System;
using System.Net.Http;

namespace PrilaNia.Engine.ProcessDefinitions.Requests
{
    public sealed class GetProcessDefinitionByIdRequest : BaseRequest<ProcessDefinition>
    {
        public GetProcessDefinitionByIdRequest(string processDefinitionId, bool includeXml)
        {
            ProcessDefinitionId = processDefinitionId;
            IncludeXml = includeXml;
        }

        public string ProcessDefinitionId { get; }

        public bool IncludeXml { get; }

        public override void EnsureIsValid()
        {
            // Null, empty or whitespace-only IDs are rejected, which covers the null that
            // Uri.EscapeDataString would throw on.
            if (string.IsNullOrWhiteSpace(ProcessDefinitionId))
            {
                throw new ArgumentException("Process Definition Id is not supplied.", nameof(ProcessDefinitionId));
            }
        }

        public override (HttpMethod Method, Uri Uri, object Payload) BuildRequestData()
        {
            var route = BuildUri();
            return (HttpMethod.Get, route, NoPayload.Instance);
        }

        private Uri BuildUri()
        {
            // bool.ToString yields True or False, so the ID order 1 with XML requested gives
            // {base}/order%201?includeXml=True.
            var route = $"{Constants.ProcessDefinitionsBaseUri}/" +
                $"{Uri.EscapeDataString(ProcessDefinitionId)}" +
                $"?includeXml={Uri.EscapeDataString(IncludeXml.ToString())}";

            return new Uri(route, UriKind.Relative);
        }
    }
}
