/*
 * A query criterion for instances of one process definition, sent as the processDefinitionId
 * parameter.
 */
namespace PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria
{
    public sealed class ViaProcessDefinitionIdCriterium : QueryProcessInstancesCriterium
    {
        public ViaProcessDefinitionIdCriterium(string processDefinitionId)
        {
            ProcessDefinitionId = processDefinitionId;
        }

        public string ProcessDefinitionId { get; }

        public override string GetFilterQueryParameterName()
        {
            return "processDefinitionId";
        }

        public override string GetFilterQueryParameterValue()
        {
            // Passed on raw; the request escapes it and joins several with commas.
            return ProcessDefinitionId;
        }
    }
}
