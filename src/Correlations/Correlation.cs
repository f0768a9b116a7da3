/*
 * A correlation's id and its metadata, the metadata kept as raw JSON.
 */
using System.Text.Json.Serialization;
using PrilaNia.Engine.ApiClient;

namespace PrilaNia.Engine.Correlations
{
    public sealed class Correlation
    {
        /// <summary>
        /// The attribute overrides the camelCase policy and binds the JSON name correlationId to
        /// Id.
        /// </summary>
        [JsonPropertyName("correlationId")]
        public string Id { get; set; }

        public IDataAccessor Metadata { get; set; }
    }
}
