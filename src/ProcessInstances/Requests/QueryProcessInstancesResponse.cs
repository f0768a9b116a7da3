/*
 * Deserialized query result holding the matching instances and a total count, with the list
 * starting empty rather than null.
 */
using System.Collections.Generic;

namespace PrilaNia.Engine.ProcessInstances.Requests
{
    public class QueryProcessInstancesResponse
    {
        public QueryProcessInstancesResponse()
        {
            ProcessInstances = new List<ProcessInstance>();
        }

        public IReadOnlyList<ProcessInstance> ProcessInstances { get; set; }

        public int TotalCount { get; set; }
    }
}
