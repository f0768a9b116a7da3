/*
 * Filter criterion that maps a process model id to "processModelId".
 * QueryUserTasksOptions.FilterByProcessModelId creates it, and the value is escaped only when the
 * request URI is built.
 */
namespace PrilaNia.Engine.UserTasks.Requests.QueryCriteria
{
    public sealed class ViaProcessModelIdCriterium : QueryUserTasksCriterium
    {
        public ViaProcessModelIdCriterium(string processModelId)
        {
            ProcessModelId = processModelId;
        }

        public string ProcessModelId { get; }

        /// <inheritdoc />
        public override string GetFilterQueryParameterName() => "processModelId";

        /// <inheritdoc />
        public override string GetFilterQueryParameterValue() => ProcessModelId;
    }
}
