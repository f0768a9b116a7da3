/*
 * Fetches the process definition that belongs to a process model. It sends a GET to the models
 * base URI plus the escaped model ID and /process_definition.
 */
using PrilaNia.Engine.ApiClient;
using System;
using System.Net.Http;

namespace PrilaNia.Engine.ProcessDefinitions.Requests
{
    public sealed class GetProcessDefinitionByProcessModelIdRequest : BaseRequest<ProcessDefinition>
    {
        public GetProcessDefinitionByProcessModelIdRequest(string processModelId, bool includeXml)
        {
            ProcessModelId = processModelId;
            IncludeXml = includeXml;
        }

        public string ProcessModelId { get; }

        public bool IncludeXml { get; }

        public override void EnsureIsValid()
        {
            // Blank IDs are rejected; an empty one would otherwise yield
            // {base}//process_definition.
            if (string.IsNullOrWhiteSpace(ProcessModelId))
            {
                throw new ArgumentException("Process Model Id is not supplied.", nameof(ProcessModelId));
            }
        }

        public override (HttpMethod Method, Uri Uri, object Payload) BuildRequestData()
        {
            var route = BuildUri();
            return (HttpMethod.Get, route, NoPayload.Instance);
        }

        private Uri BuildUri()
        {
            // For example, model ID a/b without XML gives
            // {base}/a%2Fb/process_definition?includeXml=False, with the slash escaped so the ID
            // stays one segment.
            var route = $"{Constants.ProcessModelsBaseUri}/" +
                $"{Uri.EscapeDataString(ProcessModelId)}" +
                $"/process_definition" +
                $"?includeXml={Uri.EscapeDataString(IncludeXml.ToString())}";

            return new Uri(route, UriKind.Relative);
        }
    }
}
