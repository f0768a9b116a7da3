/*
 * Covers deploying and starting processes: upload BPMN XML, read back deployed definitions, either
 * all, by model id or by definition id, and start instances of a model by its id.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PrilaNia.Engine.ProcessDefinitions.Requests;

namespace PrilaNia.Engine.ProcessDefinitions
{
    /// <summary>
    /// Deploys and reads process definitions and starts process instances of their models.
    /// </summary>
    public interface IProcessDefinitionsClient
    {
        /// <summary>
        /// includeXml is false by default in all three reads, so the XML of a definition is only
        /// asked for when the caller sets it.
        /// </summary>
        Task<IReadOnlyList<ProcessDefinition>> GetProcessDefinitionsAsync(CancellationToken cancellationToken = default, bool includeXml = false);

        Task<ProcessDefinition> GetProcessDefinitionByProcessModelIdAsync(string processModelId, CancellationToken cancellationToken = default, bool includeXml = false);

        Task<ProcessDefinition> GetProcessDefinitionByIdAsync(string processDefinitionId, CancellationToken cancellationToken = default, bool includeXml = false);

        /// <summary>
        /// The example uploads the text of Order.bpmn from its output folder with overwriteExisting
        /// set to true.
        /// </summary>
        Task UploadProcessDefinitionAsync(string xml, bool overwriteExisting, CancellationToken cancellationToken = default);

        /// <summary>
        /// Only processModelId is required; the other strings default to empty and initialToken to
        /// null, and the example passes an Order as the token and then reads ProcessInstanceId from
        /// the response.
        /// </summary>
        Task<StartProcessInstanceResponse> StartProcessInstanceAsync(string processModelId, string startEventId = "", object initialToken = null, string correlationId = "", string callerId = "", CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes the same parameters as StartProcessInstanceAsync but returns a
        /// StartProcessInstanceAndAwaitEndEventResponse.
        /// </summary>
        Task<StartProcessInstanceAndAwaitEndEventResponse> StartProcessInstanceAndAwaitEndEventAsync(string processModelId, string startEventId = "", object initialToken = null, string correlationId = "", string callerId = "", CancellationToken cancellationToken = default);
    }
}
