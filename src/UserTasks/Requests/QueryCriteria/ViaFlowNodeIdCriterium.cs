/*
 * Filter criterion that yields the "flowNodeId" parameter name and the raw id. Nothing here checks
 * the id, and a null id throws once the request escapes it.
 */
namespace PrilaNia.Engine.UserTasks.Requests.QueryCriteria
{
    public sealed class ViaFlowNodeIdCriterium : QueryUserTasksCriterium
    {
        public ViaFlowNodeIdCriterium(string flowNodeId)
        {
            FlowNodeId = flowNodeId;
        }

        public string FlowNodeId { get; }

        /// <inheritdoc />
        public override string GetFilterQueryParameterName() => "flowNodeId";

        /// <inheritdoc />
        public override string GetFilterQueryParameterValue() => FlowNodeId;
    }
}
