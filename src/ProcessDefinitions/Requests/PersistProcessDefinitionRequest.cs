/*
 * Uploads process definition XML by POST to the definitions base URI. The payload is a small
 * object that reads the XML and the overwrite flag from the request.
 */
using PrilaNia.Engine.ApiClient;
using System;
using System.Net.Http;
using System.Text.Json.Serialization;

namespace PrilaNia.Engine.ProcessDefinitions.Requests
{
    public sealed class PersistProcessDefinitionRequest : BaseRequest<NoPayload>
    {
        public PersistProcessDefinitionRequest(string xml, bool overwriteExisting)
        {
            Xml = xml;
            OverwriteExisting = overwriteExisting;
        }

        public string Xml { get; }
        public bool OverwriteExisting { get; }

        public override void EnsureIsValid()
        {
            // Null, empty or whitespace-only XML is rejected; the content is not otherwise
            // checked.
            if (string.IsNullOrWhiteSpace(Xml))
            {
                throw new ArgumentException("No process definition XML specified.", nameof(Xml));
            }
        }

        public override (HttpMethod Method, Uri Uri, object Payload) BuildRequestData()
        {
            var route = BuildUri();

            // Xml and OverwriteExisting are get-only, so what the payload reports always equals
            // the constructor arguments.
            var requestPayload = new PersistProcessDefinitionRequestPayload(this);
            return (HttpMethod.Post, route, requestPayload);
        }

        private Uri BuildUri()
        {
            return new Uri($"{Constants.ProcessDefinitionsBaseUri}", UriKind.Relative);
        }

        #region Nested Request Payload

#nullable disable
        /// <summary>
        /// Its properties read through to the request when serialized instead of holding copies.
        /// Only the flag carries an explicit JSON name, overwriteExisting.
        /// </summary>
        private sealed class PersistProcessDefinitionRequestPayload
        {
            private readonly PersistProcessDefinitionRequest request;

            public PersistProcessDefinitionRequestPayload(PersistProcessDefinitionRequest request)
            {
                this.request = request;
            }

            public string Xml => request.Xml;

            [JsonPropertyName("overwriteExisting")]
            public bool OverwriteExisting => request.OverwriteExisting;
        }
#nullable restore

        #endregion
    }
}
