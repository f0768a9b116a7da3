/*
 * Holds one deployed process definition read from JSON: its id comes from processDefinitionId and
 * the deploying identity from deployedByUserId, next to its XML, hash, deploy time and models.
 */
using PrilaNia.Engine.Identities;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace PrilaNia.Engine.ProcessDefinitions
{
    public sealed class ProcessDefinition
    {
        [JsonPropertyName("processDefinitionId")]
        public string Id { get; set; }

        public string Xml { get; set; }

        public string Hash { get; set; }

        public DateTimeOffset DeployedAt { get; set; }

		[JsonPropertyName("deployedByUserId")]
        public IIdentityReference DeployedByUser { get; set; }

        /// <summary>
        /// Starts as an empty array, so an instance whose models were never set reads as empty, not
        /// null.
        /// </summary>
        public IReadOnlyList<ProcessModel> ProcessModels { get; set; }
         = Array.Empty<ProcessModel>();

        public override string ToString()
        {
            return Id ?? "?";
        }
    }
}
