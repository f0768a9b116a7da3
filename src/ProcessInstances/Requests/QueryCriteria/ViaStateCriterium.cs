/*
 * A query criterion for instance state, sent as the state parameter.
 */
namespace PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria
{
    public sealed class ViaStateCriterium : QueryProcessInstancesCriterium
    {
        public ViaStateCriterium(ProcessState state)
        {
            State = state;
        }

        public ProcessState State { get; }

        public override string GetFilterQueryParameterName()
        {
            return "state";
        }

        public override string GetFilterQueryParameterValue()
        {
            // The enum member's name lowercased under the current culture; an undefined numeric
            // value prints as its digits.
            return State.ToString().ToLower();
        }
    }
}
