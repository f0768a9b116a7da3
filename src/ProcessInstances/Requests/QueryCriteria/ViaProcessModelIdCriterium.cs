/*
 * A query criterion for instances of one process model id, sent as processModelId.
 */
namespace PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria
{
    public sealed class ViaProcessModelIdCriterium : QueryProcessInstancesCriterium
    {
        public ViaProcessModelIdCriterium(string processModelId)
        {
            ProcessModelId = processModelId;
        }

        public string ProcessModelId { get; }

        public override string GetFilterQueryParameterName()
        {
            return "processModelId";
        }

        public override string GetFilterQueryParameterValue()
        {
            // Returned as given; the request escapes it before putting it in the query.
            return ProcessModelId;
        }
    }
}
