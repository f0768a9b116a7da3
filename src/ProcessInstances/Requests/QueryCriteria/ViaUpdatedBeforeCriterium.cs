/*
 * A query criterion for instances updated before a moment, sent as the updatedBefore parameter.
 */
using System;

namespace PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria
{
    public class ViaUpdatedBeforeCriterium : QueryProcessInstancesCriterium
    {
        public ViaUpdatedBeforeCriterium(DateTimeOffset updatedBefore)
        {
            UpdatedBefore = updatedBefore;
        }

        public DateTimeOffset UpdatedBefore { get; }

        public override string GetFilterQueryParameterName()
        {
            return "updatedBefore";
        }

        public override string GetFilterQueryParameterValue()
        {
            // Round-trip "O" text; percent-escaping of its colons and plus sign happens in the
            // request.
            return UpdatedBefore.ToString("O");
        }
    }
}
