/*
 * Query criterion that filters flow node instances by process model id, sent unchanged as the
 * processModelId query parameter.
 */
namespace PrilaNia.Engine.FlowNodeInstances.Requests.QueryCriteria
{
    public sealed class ViaProcessModelIdCriterium : QueryFlowNodeInstancesCriterium
    {
        public ViaProcessModelIdCriterium(string processModelId)
        {
            ProcessModelId = processModelId;
        }

        public string ProcessModelId { get; }

        public override string GetFilterQueryParameterName() => "processModelId";

        public override string GetFilterQueryParameterValue() => ProcessModelId;
    }
}
