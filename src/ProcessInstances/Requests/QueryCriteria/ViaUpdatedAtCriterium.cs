/*
 * A query criterion matching an update moment, sent as updatedAt; several merge into one
 * comma-separated parameter.
 */
using System;

namespace PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria
{
    public class ViaUpdatedAtCriterium : QueryProcessInstancesCriterium
    {
        public ViaUpdatedAtCriterium(DateTimeOffset updatedAt)
        {
            UpdatedAt = updatedAt;
        }

        public DateTimeOffset UpdatedAt { get; }

        public override string GetFilterQueryParameterName()
        {
            return "updatedAt";
        }

        public override string GetFilterQueryParameterValue()
        {
            // "O" yields ISO 8601 text that keeps the original offset.
            return UpdatedAt.ToString("O");
        }
    }
}
