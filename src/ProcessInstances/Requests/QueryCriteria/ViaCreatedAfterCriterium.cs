/*
 * A query criterion for instances created after a moment, sent as the createdAfter parameter.
 */
using System;

namespace PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria
{
    public class ViaCreatedAfterCriterium : QueryProcessInstancesCriterium
    {
        public ViaCreatedAfterCriterium(DateTimeOffset createdAfter)
        {
            CreatedAfter = createdAfter;
        }

        public DateTimeOffset CreatedAfter { get; }

        public override string GetFilterQueryParameterName()
        {
            return "createdAfter";
        }

        public override string GetFilterQueryParameterValue()
        {
            // Round-trip text keeps the offset and seven fractional digits; the request escapes an
            // offset +02:00 to %2B02%3A00.
            return CreatedAfter.ToString("O");
        }
    }
}
