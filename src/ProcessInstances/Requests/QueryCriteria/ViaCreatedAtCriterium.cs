/*
 * A query criterion matching a creation moment, sent as createdAt; several of them merge into one
 * comma-separated parameter.
 */
using System;

namespace PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria
{
    public class ViaCreatedAtCriterium : QueryProcessInstancesCriterium
    {
        public ViaCreatedAtCriterium(DateTimeOffset createdAt)
        {
            CreatedAt = createdAt;
        }

        public DateTimeOffset CreatedAt { get; }

        public override string GetFilterQueryParameterName()
        {
            return "createdAt";
        }

        public override string GetFilterQueryParameterValue()
        {
            // "O" yields ISO 8601 text that keeps the original offset.
            return CreatedAt.ToString("O");
        }
    }
}
