/*
 * Filter criterion that supplies its correlation id as the raw "correlationId" value.
 * QueryUserTasksRequest escapes it and joins repeated ids with commas.
 */
namespace PrilaNia.Engine.UserTasks.Requests.QueryCriteria
{
    public sealed class ViaCorrelationIdCriterium : QueryUserTasksCriterium
    {
        public ViaCorrelationIdCriterium(string correlationId)
        {
            CorrelationId = correlationId;
        }

        public string CorrelationId { get; }

        /// <inheritdoc />
        public override string GetFilterQueryParameterName() => "correlationId";

        /// <inheritdoc />
        public override string GetFilterQueryParameterValue() => CorrelationId;
    }
}
