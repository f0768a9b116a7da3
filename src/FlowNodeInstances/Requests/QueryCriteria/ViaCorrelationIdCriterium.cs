/*
 * Filters flow node instances by correlation ID, rendered as the query parameter correlationId
 * with the stored ID as its value.
 */
namespace PrilaNia.Engine.FlowNodeInstances.Requests.QueryCriteria
{
#nullable disable
    public sealed class ViaCorrelationIdCriterium : QueryFlowNodeInstancesCriterium
    {
        public ViaCorrelationIdCriterium(string correlationId)
        {
            CorrelationId = correlationId;
        }

        public string CorrelationId { get; }

        public override string GetFilterQueryParameterName()
        {
            return "correlationId";
        }

        public override string GetFilterQueryParameterValue()
        {
            // Returned unescaped; the request escapes it when it builds the URI.
            return CorrelationId;
        }
    }
#nullable restore
}
