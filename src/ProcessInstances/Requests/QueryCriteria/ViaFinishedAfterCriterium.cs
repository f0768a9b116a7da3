/*
 * A query criterion for instances finished after a moment, sent as the finishedAfter parameter.
 */
using System;

namespace PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria
{
    public class ViaFinishedAfterCriterium : QueryProcessInstancesCriterium
    {
        public ViaFinishedAfterCriterium(DateTimeOffset finishedAfter)
        {
            FinishedAfter = finishedAfter;
        }

        public DateTimeOffset FinishedAfter { get; }

        public override string GetFilterQueryParameterName()
        {
            return "finishedAfter";
        }

        public override string GetFilterQueryParameterValue()
        {
            // Same round-trip "O" text as the other timestamp criteria, so every time filter uses
            // one format.
            return FinishedAfter.ToString("O");
        }
    }
}
