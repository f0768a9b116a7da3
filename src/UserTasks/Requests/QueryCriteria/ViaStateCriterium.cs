/*
 * Filter criterion for a user task state, so FilterByState(UserTaskState.Suspended) contributes
 * "state=suspended".
 */
namespace PrilaNia.Engine.UserTasks.Requests.QueryCriteria
{
    public sealed class ViaStateCriterium : QueryUserTasksCriterium
    {
        public ViaStateCriterium(UserTaskState state)
        {
            State = state;
        }

        /// <summary>
        /// It is sent as the lowercased enum member name, not as its numeric value.
        /// </summary>
        public UserTaskState State { get; }

        /// <inheritdoc />
        public override string GetFilterQueryParameterName() => "state";

        /// <inheritdoc />
        public override string GetFilterQueryParameterValue() => State.ToString().ToLower();
    }
}
