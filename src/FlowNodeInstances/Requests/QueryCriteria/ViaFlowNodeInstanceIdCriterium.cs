/*
 * Filters by flow node instance ID through the flowNodeInstanceId query parameter. The request
 * gathers every criterium of this class into one comma-separated value.
 */
namespace PrilaNia.Engine.FlowNodeInstances.Requests.QueryCriteria
{
#nullable disable
    public sealed class ViaFlowNodeInstanceIdCriterium : QueryFlowNodeInstancesCriterium
    {
        public ViaFlowNodeInstanceIdCriterium(string flowNodeInstanceId)
        {
            FlowNodeInstanceId = flowNodeInstanceId;
        }

        public string FlowNodeInstanceId { get; }

        public override string GetFilterQueryParameterName()
        {
            return "flowNodeInstanceId";
        }

        public override string GetFilterQueryParameterValue()
        {
            // Returned raw; escaping happens in the request.
            return FlowNodeInstanceId;
        }
    }
#nullable restore
}
