/*
 * A query criterion for instances finished before a moment, sent as the finishedBefore parameter.
 */
using System;

namespace PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria
{
    public class ViaFinishedBeforeCriterium : QueryProcessInstancesCriterium
    {
        public ViaFinishedBeforeCriterium(DateTimeOffset finishedBefore)
        {
            FinishedBefore = finishedBefore;
        }

        public DateTimeOffset FinishedBefore { get; }

        public override string GetFilterQueryParameterName()
        {
            return "finishedBefore";
        }

        public override string GetFilterQueryParameterValue()
        {
            // Round-trip text with offset and fractional seconds; escaping of the colons and plus
            // sign happens in the request.
            return FinishedBefore.ToString("O");
        }
    }
}
