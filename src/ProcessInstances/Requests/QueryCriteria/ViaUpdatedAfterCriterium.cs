/*
 * A query criterion for instances updated after a moment, sent as the updatedAfter parameter.
 */
using System;

namespace PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria
{
    public class ViaUpdatedAfterCriterium : QueryProcessInstancesCriterium
    {
        public ViaUpdatedAfterCriterium(DateTimeOffset updatedAfter)
        {
            UpdatedAfter = updatedAfter;
        }

        public DateTimeOffset UpdatedAfter { get; }

        public override string GetFilterQueryParameterName()
        {
            return "updatedAfter";
        }

        public override string GetFilterQueryParameterValue()
        {
            // Round-trip text keeps offset and fractional seconds; the request escapes its colons
            // and plus sign.
            return UpdatedAfter.ToString("O");
        }
    }
}
