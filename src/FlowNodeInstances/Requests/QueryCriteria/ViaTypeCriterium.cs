/*
 * Filters by flow node type through the flowNodeType query parameter, turning the enum into its
 * wire string.
 */
using PrilaNia.Engine.ApiClient;

namespace PrilaNia.Engine.FlowNodeInstances.Requests.QueryCriteria
{
#nullable disable
    public sealed class ViaTypeCriterium : QueryFlowNodeInstancesCriterium
    {
        public ViaTypeCriterium(ProcessDefinitions.FlowNodeType type)
        {
            Type = type;
        }

        public ProcessDefinitions.FlowNodeType Type { get; }

        public override string GetFilterQueryParameterName()
        {
            return "flowNodeType";
        }

        public override string GetFilterQueryParameterValue()
        {
            // The string form comes from FlowNodeTypeConversion, not from the enum's own ToString.
            return FlowNodeTypeConversion.ToString(Type);
        }
    }
#nullable restore
}
