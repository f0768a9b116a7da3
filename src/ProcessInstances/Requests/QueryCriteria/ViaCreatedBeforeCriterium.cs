/*
 * A query criterion for instances created before a moment, sent as the createdBefore parameter.
 */
using System;

namespace PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria
{
    /// <summary>
    /// Grouping in the request is by runtime type, so a subclass would form its own parameter
    /// group.
    /// </summary>
    public class ViaCreatedBeforeCriterium : QueryProcessInstancesCriterium
    {
        public ViaCreatedBeforeCriterium(DateTimeOffset createdBefore)
        {
            CreatedBefore = createdBefore;
        }

        public DateTimeOffset CreatedBefore { get; }

        public override string GetFilterQueryParameterName()
        {
            return "createdBefore";
        }

        public override string GetFilterQueryParameterValue()
        {
            // Round-trip text; the request percent-escapes it, so its colons and plus sign reach
            // the URI encoded.
            return CreatedBefore.ToString("O");
        }
    }
}
