/*
 * Filter criterion that maps a process instance id to "processInstanceId". The request groups
 * criteria of this type, so ids "a" and "b" become "processInstanceId=a,b".
 */
namespace PrilaNia.Engine.UserTasks.Requests.QueryCriteria
{
    public sealed class ViaProcessInstanceIdCriterium : QueryUserTasksCriterium
    {
        public ViaProcessInstanceIdCriterium(string processInstanceId)
        {
            ProcessInstanceId = processInstanceId;
        }

        public string ProcessInstanceId { get; }

        /// <inheritdoc />
        public override string GetFilterQueryParameterName() => "processInstanceId";

        /// <inheritdoc />
        public override string GetFilterQueryParameterValue() => ProcessInstanceId;
    }
}
