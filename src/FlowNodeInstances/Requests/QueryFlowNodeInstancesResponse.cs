/*
 * Deserialization target for a flow node instance query, holding the matching instances and a
 * total count.
 */
using System.Collections.Generic;

namespace PrilaNia.Engine.FlowNodeInstances.Requests
{
    public class QueryFlowNodeInstancesResponse
    {
        public IReadOnlyList<FlowNodeInstance> FlowNodeInstances { get; set; }
        public int TotalCount { get; set; }
    }
}
