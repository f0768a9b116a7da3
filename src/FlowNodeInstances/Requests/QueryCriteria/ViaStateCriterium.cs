/*
 * Query criterion that filters flow node instances by their state, sent as the state query
 * parameter.
 */
using System;

namespace PrilaNia.Engine.FlowNodeInstances.Requests.QueryCriteria
{
    public sealed class ViaStateCriterium: QueryFlowNodeInstancesCriterium
    {
        public ViaStateCriterium(FlowNodeInstanceState state)
        {
            State = state;
        }

        public FlowNodeInstanceState State { get; }

        public override string GetFilterQueryParameterName() => "state";

        public override string GetFilterQueryParameterValue()
        {
            // The enum member's name, lowercased with the current culture, becomes the query
            // value.
            return State.ToString().ToLower();
        }
    }
}
