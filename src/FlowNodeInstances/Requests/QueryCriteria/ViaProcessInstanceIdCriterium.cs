/*
 * Filters by process instance ID through the processInstanceId query parameter. Several of these
 * share one parameter, with their values joined by commas.
 */
namespace PrilaNia.Engine.FlowNodeInstances.Requests.QueryCriteria
{
#nullable disable
    public sealed class ViaProcessInstanceIdCriterium : QueryFlowNodeInstancesCriterium
    {
        public ViaProcessInstanceIdCriterium(string processInstanceId)
        {
            ProcessInstanceId = processInstanceId;
        }

        public string ProcessInstanceId { get; }

        public override string GetFilterQueryParameterName()
        {
            return "processInstanceId";
        }

        public override string GetFilterQueryParameterValue()
        {
            // A null ID reaches Uri.EscapeDataString in the request, which throws.
            return ProcessInstanceId;
        }
    }
#nullable restore
}
