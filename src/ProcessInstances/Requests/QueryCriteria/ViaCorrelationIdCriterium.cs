/*
 * A query criterion that filters process instances by correlation id, sent as the correlationId
 * parameter.
 */
namespace PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria
{
    public sealed class ViaCorrelationIdCriterium : QueryProcessInstancesCriterium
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
            // Returned raw; the request escapes it and comma-joins it with any other correlation
            // ids.
            return CorrelationId;
        }
    }
}
