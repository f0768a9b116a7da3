/*
 * A query criterion matching a finish moment, sent as finishedAt; several merge into one
 * comma-separated parameter.
 */
using System;

namespace PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria
{
    public class ViaFinishedAtCriterium : QueryProcessInstancesCriterium
    {
        public ViaFinishedAtCriterium(DateTimeOffset finishedAt)
        {
            FinishedAt = finishedAt;
        }

        public DateTimeOffset FinishedAt { get; }

        public override string GetFilterQueryParameterName()
        {
            return "finishedAt";
        }

        public override string GetFilterQueryParameterValue()
        {
            // "O" keeps the offset, so equal instants in different offsets render differently.
            return FinishedAt.ToString("O");
        }
    }
}
